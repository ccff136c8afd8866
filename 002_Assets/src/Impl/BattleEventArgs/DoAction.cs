/*
 * Parses a server request for a player action into a BattleAction and its raw params. Objects with
 * an empty action name or no params are rejected.
 */
namespace Model.Impl.BattleEventArgs {

    using System;

    using NorleTia;

    using JetBrains.Annotations;

    public class DoAction : IDoAction {
		public DoAction([NotNull] IObject obj) {
			if(obj == null) {
				throw new ArgumentNullException("obj");
			}

			var actionString = obj.GetString("action");
			if(actionString.IsNullOrEmpty())
			{
				throw new ArgumentException("Action not set", "obj");
			}

			args = obj.GetObjectOrArray("params");
			if(args == null)
			{
				throw new ArgumentException("Params not set", "obj");
			}

			switch(actionString)
			{
				case "match3":
					action = BattleAction.Match3Move;
					break;

				case "unitMove":
					action = BattleAction.UnitMove;
					break;

				case "unitChoose":
					action = BattleAction.UnitChoose;
					break;

				// The switch is case-sensitive: any other name, including a different letter case,
				// becomes None instead of throwing.
				default:
					action = BattleAction.None;
					break;
			}
		}

		public BattleAction action { get; private set; }

		public ObjectOrArray args { get; private set; }
	}
}
