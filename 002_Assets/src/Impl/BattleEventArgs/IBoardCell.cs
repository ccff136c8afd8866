/*
 * A board cell's position and the unit on it.
 */
namespace Model {

    public interface IBoardCell {
        M3.Point cell { get; }

        IUnit unit { get; }
    }
}
