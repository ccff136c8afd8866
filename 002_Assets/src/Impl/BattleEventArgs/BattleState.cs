/*
 * Builds a read-only snapshot of a battle from a server object. The snapshot holds the match-3
 * board, the players, one unit board per player, the current player id, the round and the game
 * type, with units resolved through the catalog. The nested private Board and BoardCell types
 * parse each player's cell list and pass cells that hold a unit to BattleStateUnit. The user and
 * opponent properties are not stored. They are recomputed on every read by comparing player ids
 * with the user id that the game model reports at that moment.
 */
namespace Model.Impl.BattleEventArgs {

    using System;
    using System.Linq;

    using NorleTia;
    using JetBrains.Annotations;
    using Main;

    public class BattleState : IBattleState {

        public BattleState([NotNull] IObject obj, [NotNull] ICatalog catalog) {
            if (obj == null) {
                throw new ArgumentNullException("obj");
            }
            if (catalog == null) {
                throw new ArgumentNullException("catalog");
            }

            match3State = Match3State.FromObject(obj.GetObject("boardMatch3"));
            battleId = obj.GetString("id");
            // The numeric id comes from "idExternal", while battleId is the string under "id";
            // these are two separate keys.
            id = obj.GetInt64("idExternal");
            players = obj.GetArray("players").ParseAsArray(x => (IPlayer)new Player(x, catalog));
            currentPlayer = obj.GetInt("idPlayerCurrent");
            round = obj.GetInt("round");
            var boards = obj.GetArray("boardUnits");

            playersBoards = boards.ParseAsArray(x => (IBoard)new Board(x, catalog));

            // GameTypes.Undefined is passed as the default value for the lookup.
            gameType = obj.GetEnum("gameType", GameTypes.Undefined);
        }

        public long id {
            get;
            private set;
        }

        public int round {
            get;
            private set;
        }

        public IMatch3State match3State {
            get;
            private set;
        }

        public string battleId {
            get;
            private set;
        }

        public IPlayer[] players {
            get; 
            private set;
        }

        /// <summary>
        /// Возвращает информацию по пользователю или NULL, если такая информация отсутствует
        /// </summary>
        public IPlayer user
        {
            get
            {
                // Returns the first player whose id equals the current user's id; when no player
                // matches, FirstOrDefault gives null.
                return players.FirstOrDefault(player => player.playerId == Game.GetModel().userInfo.userId);
            }
        }

        /// <summary>
        /// Возвращает информацию по оппоненту или NULL, если такая информация отсутствует
        /// </summary>
        public IPlayer opponent
        {
            get
            {
                // Returns the first player whose id differs from the user's, so with two players
                // this is the other one; it is null if every player has the user's id.
                return players.FirstOrDefault(player => player.playerId != Game.GetModel().userInfo.userId);
            }
        }

        /// <summary>
        /// ID текущего игрока
        /// </summary>
        public int currentPlayer
        {
            get;
            private set;
        }


        public GameTypes gameType
        {
            get;
            private set;
        }

        public IBoard[] playersBoards
        {
            get;
            private set;
        }

        /// <summary>
        /// One player's side of the unit board, keyed by "idUser", with its cells kept in server
        /// order.
        /// </summary>
        private class Board : IBoard
        {
            public Board(IObject obj, [NotNull] ICatalog catalog)
            {
                playerId = obj.GetInt("idUser");
                var array = obj.GetArray("cells");
                cells = array.ParseAsArray(x => (IBoardCell) new BoardCell(x, catalog));
            }

            public int playerId
            {
                get;
                private set;
            }

            public IBoardCell[] cells
            {
                get;
                private set;
            }
        }

        private class BoardCell : IBoardCell
        {
            public BoardCell(IObject obj, ICatalog catalog)
            {
                cell = new M3.Point(obj.GetInt("x"), obj.GetInt("y"));
                // A cell with no "unit" entry leaves unit null, which marks it empty; a unit that
                // is present must parse, or BattleStateUnit throws and the whole state fails.
                var unitObject = obj.GetObjectOrArray("unit");
                if (unitObject != null)
                {
                    unit = new BattleStateUnit(unitObject, catalog);
                }
            }

            public M3.Point cell
            {
                get;
                private set;
            }

            public IUnit unit
            {
                get;
                private set;
            }
        }
    }
}
