/*
 * A player's board: the owner's id and the board's cells.
 */
namespace Model {

    public interface IBoard {
        int playerId { get; }

        IBoardCell[] cells { get; }
    }
}
