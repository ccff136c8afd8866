/*
 * Lookup helpers over the catalog's arrays, each doing a linear scan. Unit, chest and puzzle
 * lookups trace the missing id and throw KeyNotFoundException. Faction and effect lookups use
 * First, which throws InvalidOperationException on no match. Arena lookup returns null, and the
 * faction index falls back to 0. GetHintsForUnit resolves the unit first, then collects the
 * unit-hint messages whose codes the unit lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorleTia;

namespace Model
{
	public static class CatalogExtension
	{
		[JetBrains.Annotations.NotNull]
		public static IUnitInfo GetUnitById(this ICatalog catalogue, int unitId)
		{
			var unit = catalogue.units.FirstOrDefault(unitP => unitP.id == unitId);
			if (unit != null)
				return unit;

			Log.Trace("UnitId: {0}", unitId);
			// The exception text is a fixed word, so the missing id appears only in the trace log.
			throw new KeyNotFoundException("unitId");
		}

		[JetBrains.Annotations.NotNull]
		public static IUnitInfo GetUnitByName(this ICatalog catalogue, string name)
		{
			var unit = catalogue.units.FirstOrDefault(unitP => unitP.code == name);
			if (unit != null)
				return unit;

			Log.Trace("UnitCode: {0}", name);
			throw new KeyNotFoundException("unitCode");
		}

		[JetBrains.Annotations.NotNull]
		public static List<IUnitInfo> GetUnitsByArenaId(this ICatalog catalogue, int id)
		{
			// Returns an empty list, not null, when no unit belongs to the arena.
			return catalogue.units.Where(unitP => unitP.arenaId == id).ToList();
		}

		public static Chest.IChestPrototype GetChestById(this ICatalog catalogue, int id)
		{
			var chest = catalogue.chestPrototypes.FirstOrDefault(unitP => unitP.id == id);
			if (chest != null)
				return chest;

			Log.Trace("ChesrId: {0}", id);
			throw new KeyNotFoundException("id");
		}

		public static Puzzles.IPuzzle GetPuzzleById(this ICatalog catalogue, int id)
		{
			var puz = catalogue.puzzlesCollection.GetPuzzles().FirstOrDefault(p => p.id == id);
			if (puz != null)
				return puz;

			Log.Trace("PuzzleId: {0}", id);
			throw new KeyNotFoundException("Puzzle not found.");
		}

		public static int GetFactionIndexById(this ICatalog catalogue, int factionId)
		{
			// A missing faction returns 0, which cannot be told apart from a match on the first
			// faction.
			for (int i = 0; i < catalogue.factions.Length; i++)
			{
				if (factionId == catalogue.factions[i].id)
				{
					return i;
				}
			}
			return 0;
		}

		[JetBrains.Annotations.NotNull]
		public static IFaction GetFactionById(this ICatalog catalogue, int factionId)
		{
			// First throws InvalidOperationException when no faction matches, before the null
			// check below is reached.
			var faction = catalogue.factions.First(x => x.id == factionId);
			if (faction != null)
				return faction;

			Log.Trace("FactionId: {0}", factionId);
			throw new KeyNotFoundException("factionId");
		}

		public static IArena GetArenaById(this ICatalog catalogue, int arenaId)
		{
			// Returns null for an unknown arena, so callers must check the result.
			var arena = catalogue.arenas.FirstOrDefault(x => x.id == arenaId);
			return arena;
		}

		public static IEffectInfo GetEffectInfo(this ICatalog catalogue, EffectTypes type)
		{
			// As with factions, First throws InvalidOperationException when no effect of this type
			// exists.
			var effect = catalogue.effects.First(x => x.type == type);
			if (effect != null)
				return effect;

			Log.Trace("EffectType: {0}", type);
			throw new KeyNotFoundException("type");
		}

		public static List<String> GetHintsForUnit(this ICatalog catalogue, int unitId)
		{
			var res = new List<String>();
			// An unknown unit throws KeyNotFoundException before any messages are scanned.
			var unitInfo = catalogue.GetUnitById(unitId);
			foreach (var item in catalogue.messages)
			{
				// Hints keep the order of catalog.messages, and duplicate messages are not
				// removed.
				if (item.group == MessageGroup.UnitHint && unitInfo.messageCodes.Contains(item.code))
					res.Add(item.message);
			}

			return res;
		}
	}
}

namespace Model
{
	/// <summary>
	/// DoActionExtension rejects a catalog whose isReady is false before parsing against it.
	/// </summary>
	public interface ICatalog
	{
		IUnitInfo[] units { get; }
		IFaction[] factions { get; }
		IArena[] arenas { get; }
		Chest.IChestPrototype[] chestPrototypes { get; }
		Puzzles.IPuzzlesCollection puzzlesCollection { get; }
		IEffectInfo[] effects { get; }
		IUnitMessage[] messages { get; }
		Journey.IJourneyCollection journeyCollection { get; }

		bool isReady { get; }
	}
}
