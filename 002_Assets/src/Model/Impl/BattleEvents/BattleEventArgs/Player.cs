/*
 * Builds a battle player snapshot from a payload: id, name, cups, mana and unit count. It also
 * builds a nested PlayerHero from the "hero" object using the catalog.
 */
using System;
using NorleTia;
using JetBrains.Annotations;

namespace Model.Impl.BattleEventArgs
{
    public class Player : IPlayer
	{
		public Player([NotNull] IObject obj, [NotNull] ICatalog catalog)
		{
			if (obj == null)
				throw new ArgumentNullException("obj");
			if (catalog == null)
				throw new ArgumentNullException("catalog");

			// id and cups are read as 64-bit values, while mana and unitsCount are read as int.
			playerId = obj.GetInt64("id");
			name = obj.GetString("name");
			cups = obj.GetInt64("cups");
			mana = obj.GetInt("mana");
			unitsCount = obj.GetInt("unitsCount");
			// The catalog is used only for the hero. If GetObject yields null for "hero",
			// PlayerHero's null check throws ArgumentNullException.
			hero = new PlayerHero(obj.GetObject("hero"), catalog);
		}


		public long playerId { get; private set; }

		public string name { get; private set; }

		public long cups { get; private set; }

		public int mana { get; private set; }

		public IPlayerHero hero { get; private set; }

		public int unitsCount { get; private set; }
	}
}
