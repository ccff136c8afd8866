/*
 * A user's Match3 move, given as a path of points.
 */
using M3;

namespace Model
{
    public interface IUserMatch3PatrialTurn
    {
        long userId { get; }

		PointsPath path { get; }
    }
}
