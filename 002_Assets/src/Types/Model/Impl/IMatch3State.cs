/*
 * Match-3 state: seed, optional earlier seed, the field and its colors.
 */
using M3;

namespace Model
{
    public interface IMatch3State
    {
        int seed { get; }
        int? seedBefore { get; }

        Field field { get; }
        Colors[] colors { get; }
    }
}
