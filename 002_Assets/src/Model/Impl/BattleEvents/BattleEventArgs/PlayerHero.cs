/*
 * Parses a hero's battle state: id, health, faction, next fatigue value, and an effects array with
 * each Effect built using the catalog. The hero ability is read from the same hero object rather
 * than from a nested field.
 */
using System;
using NorleTia;
using JetBrains.Annotations;

namespace Model.Impl.BattleEventArgs
{
    public class PlayerHero : IPlayerHero
	{
		public PlayerHero([NotNull] IObject obj, [NotNull] ICatalog catalog)
		{
			if (catalog == null)
				throw new ArgumentNullException("catalog");
			if (obj == null)
				throw new ArgumentNullException("obj");

			// The id is read as int and widened implicitly to the long property.
			id = obj.GetInt("id");
			health = obj.GetInt("health");
			idFaction = obj.GetInt("idFaction");
			fatigueNext = obj.GetInt("fatigueNext");
			var effectsArray = obj.GetArray("effects");
			// Effects are parsed in array order, one Effect per element, and each receives the
			// catalog.
			effects = effectsArray.ParseAsArray(x => new Effect(x, catalog));
			heroAbility = new HeroAbility(obj);
		}

		#region IPlayerHero implementation

		public long id { get; private set; }

		public int health { get; private set; }

		public int idFaction { get; private set; }

		public int fatigueNext { get; private set; }

		public IEffect[] effects { get; private set; }

		public IHeroAbility heroAbility { get; private set; }

		#endregion
	}
}
