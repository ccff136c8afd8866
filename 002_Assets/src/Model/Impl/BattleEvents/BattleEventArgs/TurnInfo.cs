/*
 * Holds the user id and round number of a turn notification. BattleEvents builds this same type
 * for both turn start and turn finish, so only the event it arrives on tells which one it is.
 */
using System;
using NorleTia;
using JetBrains.Annotations;

namespace Model.Impl.BattleEventArgs
{
    #region Turn data
    public class TurnInfo : ITurnInfo
    {
        public TurnInfo([NotNull] IObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            userId = obj.GetInt64("idUser");
            round = obj.GetInt("round");
        }

        #region ITurnInfo Members

        public long userId
        {
            get;
            private set;
        }

        public int round
        {
            get;
            private set;
        }

        #endregion
    }
    #endregion // Turn data
}
