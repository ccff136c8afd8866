/*
 * Parses the args of a unit-view action. The "index" field of each element is read, and only the
 * first element's index is kept.
 */
using System;
using NorleTia;


namespace Model.Impl.BattleEventArgs.UserActivity
{
    public class UnitViewActionParams : IUserActionParams
    {
        public readonly int index;

        public UnitViewActionParams(IArray obj)
        {
            var array = obj.ParseAsArray(ParseUnitChooseInfo);
            // An empty args array throws IndexOutOfRangeException here. For [{index:2},{index:5}],
            // index becomes 2.
            index = array[0];
        }

        private static int ParseUnitChooseInfo(IObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            var index = obj.GetInt("index");
            return index;
        }
    }
}
