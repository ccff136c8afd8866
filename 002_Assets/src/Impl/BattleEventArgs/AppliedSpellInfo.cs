/*
 * Records which user applied a spell, the catalog unit it comes from, and its parameters. The
 * record is built either by parsing server data through the catalog or from values passed in.
 */
namespace Model.Impl.BattleEventArgs {

    using System;

    using NorleTia;

    using JetBrains.Annotations;

    public class AppliedSpellInfo : IAppliedSpellInfo {
		public AppliedSpellInfo(IObject data, ICatalog catalog) {
			idUser = data.GetInt("idUser");
			unit = catalog.GetUnitById(data.GetInt("idUnitDictionary"));
            var info = data.GetObject("info");
            // Without an "info" object, the parameters are built from the catalog unit alone.
            unitParameters = info != null ? new UnitParameters(info, unit) : new UnitParameters(unit);
        }

		/// <summary>
		/// Unlike the parsing constructor, this one rejects a null unit or null parameters before
		/// storing anything.
		/// </summary>
		public AppliedSpellInfo(int idUser, [NotNull] IUnitInfo unit, [NotNull] UnitParameters unitParameters) {
			if(unit == null) {
				throw new ArgumentNullException("unit");
			}
			if(unitParameters == null) {
				throw new ArgumentNullException("unitParameters");
			}

			this.idUser = idUser;
			this.unit = unit;
			this.unitParameters = unitParameters;
		}

		public int idUser { get; private set; }

		public IUnitInfo unit { get; private set; }

		public UnitParameters unitParameters { get; private set; }
	}
}
