/*
 * Records which user gave up. long.MinValue is the GetInt64 default and marks a missing id, so an
 * absent "idUser" throws ArgumentException.
 */
using System;
using NorleTia;
using JetBrains.Annotations;

namespace Model.Impl.BattleEventArgs
{
    public class UserGiveUp : IUserGiveUp
    {
        public UserGiveUp([NotNull] IObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            userId = obj.GetInt64("idUser", long.MinValue);
            if (userId == long.MinValue)
                throw new ArgumentException("Undefined user id", "obj");
        }

        #region IUserGiveUp Members

        public long userId
        {
            get;
            private set;
        }

        #endregion
    }
}
