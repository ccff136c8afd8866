/*
 * A battle's state: id, round, Match3 state, all players with the user and the opponent picked
 * out, the current player, the game type and each player's board.
 */
namespace Model {

    public interface IBattleState {

        long id { get; }

        int round { get; }

        IMatch3State match3State { get; }

        IPlayer[] players { get; }

        IPlayer user { get; }

        IPlayer opponent { get; }

        int currentPlayer { get; }

        GameTypes gameType { get; }

        IBoard[] playersBoards { get; }
    }
}
