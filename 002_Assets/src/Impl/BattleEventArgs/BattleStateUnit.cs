/*
 * Parses one unit on the battle board into its stats, effects and options, and links it to its
 * prototype in the catalog. Construction throws instead of returning a partial unit. It throws on
 * null inputs, on a catalog that is not ready, on a missing id, on a dictionary id the catalog
 * does not contain, and on a missing options object. Mana is taken from the prototype, not from
 * the server object.
 */
namespace Model.Impl.BattleEventArgs {

    using System;
    using System.Linq;

    using NorleTia;

    using JetBrains.Annotations;

	internal class BattleStateUnit : IUnit, IUnitCoreParameters {

		public BattleStateUnit([NotNull] IObject obj, [NotNull] ICatalog catalog)
		{
			if(obj == null) {
				throw new ArgumentNullException("obj");
			}

			if(catalog == null) {
				throw new ArgumentNullException("catalog");
			}

			// The prototype and effects are resolved from the catalog below, so parsing refuses to
			// start before the catalog is ready.
			if(!catalog.isReady) {
				throw new InvalidOperationException("Catalog is not ready.");
			}

			// -1 is the lookup default and counts as missing, so a unit whose real id is -1 would
			// also be rejected.
			id = obj.GetInt("id", -1);
			if(id == -1)
			{
				Log.Trace("Wrong unit info:\n{0}", obj);
				throw new InvalidOperationException("Wrong unit info.");
			}

			health = obj.GetInt("health");
		    healthMaxDelta = obj.GetInt("healthMaxDelta");
			var idDictionary = obj.GetInt("idDictionary");

			// Linear search of the catalog units by dictionary id; the first match wins.
			prototypeUnit = catalog.units.FirstOrDefault(x => x.id == idDictionary);
			if(prototypeUnit == null) {
				throw new InvalidOperationException("Cant find prototype unit in catalog. Unit id: " + idDictionary);
			}

			var effectsArray = obj.GetArray("effects");
			effects = effectsArray.ParseAsArray(x => (IEffect)new Effect(x, catalog));

			attack = obj.GetInt("attack");
			attackType = obj.GetEnum<AttackType>("attackType");

			heal = obj.GetInt("heal");
			healType = obj.GetEnum<HealType>("healType");

			mana = prototypeUnit.mana; // battle.stateBoard.units does not send mana always, but thre can be epmty object there =(

			attackBase = obj.GetInt("attackBase");
			healBase = obj.GetInt("healBase");

			ParseOptions(obj.GetObject("options"));
		}

		/// <summary>
		/// A missing "options" object lands here as null and fails the whole unit.
		/// </summary>
		private void ParseOptions([NotNull] IObject obj) {
			if(obj == null) {
				throw new ArgumentNullException("obj");
			}
			options = new UnitOptions(obj);
		}

		#region IUnit

		public int id { get; private set; }
		public IUnitInfo prototypeUnit { get; private set; }

		public int health { get; private set; }
		public int attack { get; private set; }
		public AttackType attackType { get; private set; }
		public int heal { get; private set; }
		public HealType healType { get; private set; }
		public int mana { get; private set; }

		public int attackBase { get; private set; }
		public int healBase { get; private set; }
		public int healthMaxDelta { get; private set; }

		public IEffect[] effects { get; private set; }

		public IUnitOptions options { get; private set; }

		#endregion
	}
}
