/*
 * A battle action kind together with its arguments.
 */
namespace Model {

    using NorleTia;

    public interface IDoAction {
		BattleAction action { get; }

		ObjectOrArray args { get; }
	}
}
