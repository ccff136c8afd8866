/*
 * Which user applied a spell, the unit involved and its parameters.
 */
namespace Model {

    using Model.Impl.BattleEventArgs;

    public interface IAppliedSpellInfo {
		int idUser { get; }

		IUnitInfo unit { get; }

		UnitParameters unitParameters { get; }
	}
}
