/*
 * Parses a user activity notification: an action name, a required "args" array and the user id.
 * The name is mapped to UserAction, and action-specific params are built only for "unitView". A
 * missing action or missing args throws InvalidOperationException before the user id is read.
 */
using System;
using NorleTia;


namespace Model.Impl.BattleEventArgs.UserActivity
{
    public class UserActionData
    {
        public UserActionData(IObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            var actionStr = obj.GetString("action");
            if (actionStr.IsNullOrEmpty())
                throw new InvalidOperationException("Action not set");

            var paramsObj = obj.GetArray("args");
            if (paramsObj == null)
            {
                throw new InvalidOperationException("Params not set");
            }

            playerId = obj.GetInt("idUser");

            // "unitMove" sets the action but leaves actionParams null; unknown names give
            // Undefined with null params instead of throwing.
            switch (actionStr)
            {
                case "unitView":
                    action = UserAction.UnitView;
                    // Only this case reads the args array.
                    actionParams = new UnitViewActionParams(paramsObj);
                    break;

                case "unitMove":
                    action = UserAction.UnitMove;
                    break;

                default:
                    action = UserAction.Undefined;
                    break;
            }
        }


        public int playerId
        {
            get;
            private set;
        }

        public UserAction action
        {
            get;
            private set;
        }

        public IUserActionParams actionParams
        {
            get;
            private set;
        }
    }
}
