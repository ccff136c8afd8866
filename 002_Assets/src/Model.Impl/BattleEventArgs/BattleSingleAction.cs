/*
 * Parses one entry of a battle action list. It keeps the raw object so that handlers can read the
 * fields specific to the action type.
 */
namespace Model.Impl.BattleEventArgs
{
    using NorleTia;

    public class BattleSingleAction : IBattleSingleAction
    {
        public BattleSingleAction(IObject obj)
        {
            unitId = obj.GetInt("idUnit", -1);
            batch = obj.GetInt("batch");
            var actionString = obj.GetString("act");
            // The act string is matched in lower case. An unknown name becomes Undefined and is
            // logged as an error, but the object is still built and kept.
            action = actionString.GetValueByLowerCaseString(BattleActionType.Undefined);
            if (action == BattleActionType.Undefined)
            {
                Log.Trace(obj.ToString());
                Log.Error("Can`t parse action: {0}", actionString);
            }
            sourceObject = obj;
        }

        public int unitId { get; private set; }

        public int batch { get; private set; }

        public BattleActionType action { get; private set; }

        public IObject sourceObject { get; private set; }
    }
}
