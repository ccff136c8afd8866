/*
 * Adds the hand slot index and the unit instance id to an applied-spell record. The fields come
 * from server keys "index" and "idUnit" or are passed in directly, after the base constructor has
 * filled user, unit and parameters.
 */
namespace Model.Impl.BattleEventArgs {
	using NorleTia;

	using JetBrains.Annotations;

	public class AppliedSpellFromHandInfo : AppliedSpellInfo, IAppliedSpellFromHandInfo {
		public AppliedSpellFromHandInfo(IObject data, ICatalog catalog)
			: base(data, catalog) {

			index = data.GetInt("index");
			unitInstanceId = data.GetInt("idUnit");
		}

		public AppliedSpellFromHandInfo(int idUser, [NotNull] IUnitInfo unit, [NotNull] UnitParameters unitParameters, int index, int unitInstanceId)
			: base(idUser, unit, unitParameters) {

			this.index = index;
			this.unitInstanceId = unitInstanceId;
		}

		public int index { get; private set; }

		public int unitInstanceId { get; private set; }
	}
}
