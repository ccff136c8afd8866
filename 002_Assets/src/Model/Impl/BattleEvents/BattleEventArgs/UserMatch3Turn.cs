/*
 * Parses a player's match-3 move in two levels. UserMatch3Patrial reads the user id and start
 * point, then builds a PointsPath from the start point and the "path" string. UserMatch3Turn
 * extends it with the resulting field state and a bot flag. BattleEvents uses the base type for
 * "userMatch3Partial" and the derived type for "userMatch3Turn".
 */
using System;
using NorleTia;
using JetBrains.Annotations;
using M3;

namespace Model.Impl.BattleEventArgs
{
    #region Intermediate turn data, before boosters
    public class UserMatch3Patrial : IUserMatch3PatrialTurn
    {
        public UserMatch3Patrial([NotNull] IObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            userId = obj.GetInt64("idUser");
            // Coordinates are read as 64-bit values with int.MinValue as the absent marker, then
            // narrowed with a checked cast. A value outside int range throws OverflowException,
            // and a missing value stays int.MinValue and fails the check below.
            int startX = checked((int)obj.GetInt64("startX", int.MinValue));
            int startY = checked((int)obj.GetInt64("startY", int.MinValue));

            if (startY == int.MinValue || startX == int.MinValue)
                throw new ArgumentException("Undefined start point", "obj");

            var strPath = obj.GetString("path");
            path = new PointsPath(new Point(startX, startY), strPath, true);
        }

        #region IUserMatch3PatrialTurn Members

        public long userId
        {
			get;
			private set;
		}

		public PointsPath path
		{
			get;
			private set;
		}

		#endregion
	}
	#endregion // Turn data before boosters

	#region Final Turn data, after boosters
	public class UserMatch3Turn : UserMatch3Patrial, IUserMatch3FinalTurn
    {
        /// <summary>
        /// The base constructor runs first, so the start point is validated before the field and
        /// bot flag are read.
        /// </summary>
        public UserMatch3Turn([NotNull] IObject obj)
            : base(obj)
        {
            // The resulting board comes from the "field" object through Match3State.FromObject.
            resultingState = Match3State.FromObject(obj.GetObject("field"));
            // isBot falls back to false when absent.
            isBot = obj.GetBoolean("isBot", false);
        }

        #region IUserMatch3FinalTurn Members

        public IMatch3State resultingState
        {
            get;
            private set;
        }

        public bool isBot
        {
            get;
            private set;
        }

        #endregion
    }
    #endregion
}
