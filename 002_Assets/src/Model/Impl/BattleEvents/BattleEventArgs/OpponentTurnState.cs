/*
 * Parses the opponent's current state from a payload holding a "state" string and a "params"
 * object. The string is mapped to EBattleOpponentState, and for the states that carry details the
 * matching IOpponentStateParams is built from "params". A missing state or missing params throws
 * before the switch runs.
 */
using System;
using NorleTia;


namespace Model.Impl.BattleEventArgs.OpponentState
{
    public class OpponentTurnState
    {
        public OpponentTurnState(IObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            var stateStr = obj.GetString("state");
            if (stateStr.IsNullOrEmpty())
                throw new ArgumentException("State not set", "obj");

            // Params are required even for "match3" and unknown states, whose params are then not
            // read.
            var paramsObj = obj.GetObjectOrArray("params");
            if (paramsObj == null)
            {
                throw new ArgumentException("Params not set", "obj");
            }

            switch (stateStr)
            {
                // match3 leaves stateParams null, so consumers must check state before using
                // stateParams.
                case "match3":
					state = EBattleOpponentState.Match3;
                    break;
                case "unitMove":
					state = EBattleOpponentState.UnitMove;
                    stateParams = new OpponentUnitMoveParams(paramsObj);
                    break;
                case "unitChoose":
					state = EBattleOpponentState.UnitChoose;
                    stateParams = new OpponentUnitChooseParams(paramsObj);
                    break;
                // Unrecognised state strings do not throw; they give Undefined with stateParams
                // left null.
                default:
					state = EBattleOpponentState.Undefined;
                    break;
            }
        }


		public EBattleOpponentState state { get; private set; }

        public IOpponentStateParams stateParams { get; private set; }

    }
}
