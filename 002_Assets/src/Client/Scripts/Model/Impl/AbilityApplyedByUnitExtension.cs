/*
 * Typed readers for the integer fields of a battle action's source JSON object. Each getter goes
 * through GetIntValue, which reads with int.MinValue as the missing marker and throws
 * ArgumentException when the field is absent. Each Contains method uses the same marker and
 * returns false instead, so pair it with its getter for optional fields. Because of the marker, a
 * field that really holds int.MinValue counts as missing. Two readers check the action type first
 * and decode arrays: color changes into a Fill and attacking unit ids into an int array.
 */
using System;
using NorleTia;
using M3;

namespace Model
{
	public static class AbilityApplyedByUnitExtension
	{
		private const string DELTA_FIELD = "delta";

		public static int GetTargetId(this IBattleSingleAction ability)
		{
			return GetIntValue(ability, "idTarget");
		}

		public static Fill GetColorChangeInfo(this IBattleSingleAction ability)
		{
			// Any action other than ColorsChange throws InvalidOperationException.
			if (ability.action != BattleActionType.ColorsChange)
				throw new InvalidOperationException("Wrong action!");

			var srcObj = ability.sourceObject;
			var fill = new Fill();

			// Each entry is read as [x, y, color]; for example [2, 5, 1] adds color 1 at point (2,
			// 5).
			var colors = srcObj.GetArray("colors");
			for (var i = 0; i != colors.Count; ++i)
			{
				var arr = colors.GetIntArray(i);
				fill.Add((Colors) arr[2], new Point(arr[0], arr[1]));
			}

			return fill;
		}

		public static int[] GetMatch3ActiveIds(this IBattleSingleAction ability)
		{
			// Only UnitsAttack actions carry "idUnits"; other actions throw
			// InvalidOperationException.
			if (ability.action != BattleActionType.UnitsAttack)
				throw new InvalidOperationException("Wrong action!");

			var srcObj = ability.sourceObject;
			return srcObj.GetIntArray("idUnits");
		}

		public static int GetValue(this IBattleSingleAction ability)
		{
			return GetIntValue(ability, "value");
		}

		public static int GetAttack(this IBattleSingleAction ability)
		{
			return GetIntValue(ability, "attack");
		}

		public static int GetHeal(this IBattleSingleAction ability)
		{
			return GetIntValue(ability, "heal");
		}

		/// <summary>
		/// Prefers "delta" and falls back to "value". For example, a source of {value: 3} returns
		/// 3, and a source with neither field throws ArgumentException.
		/// </summary>
		public static int GetDeltaValueSafe(this IBattleSingleAction ability)
		{
			if (ContainsIntValue(ability, DELTA_FIELD))
				return GetIntValue(ability, DELTA_FIELD);

			if (ContainsValue(ability))
				return GetValue(ability);

			throw new ArgumentException("Delta value not found", "ability");
		}

		public static int GetDuration(this IBattleSingleAction ability)
		{
			return GetIntValue(ability, "duration");
		}

		public static int GetHealth(this IBattleSingleAction ability)
		{
			return GetIntValue(ability, "health");
		}

		public static int GetHealthMax(this IBattleSingleAction ability)
		{
			return GetIntValue(ability, "healthMax");
		}

		public static int GetUnitId(this IBattleSingleAction action)
		{
			return GetIntValue(action, "idUnit");
		}

		public static int GetMana(this IBattleSingleAction action)
		{
			return GetIntValue(action, "mana");
		}

		public static bool ContainsHeroId(this IBattleSingleAction action)
		{
			return ContainsIntValue(action, "idHero");
		}

		public static int GetHeroId(this IBattleSingleAction action)
		{
			return GetIntValue(action, "idHero");
		}

		public static bool ContainsTargetId(this IBattleSingleAction ability)
		{
			return ContainsIntValue(ability, "idTarget");
		}

		public static bool ContainsValue(this IBattleSingleAction ability)
		{
			return ContainsIntValue(ability, "value");
		}

		public static bool ContainsDuration(this IBattleSingleAction ability)
		{
			return ContainsIntValue(ability, "duration");
		}

		public static bool ContainsHealth(this IBattleSingleAction ability)
		{
			return ContainsIntValue(ability, "health");
		}

		public static bool ContainsUnitId(this IBattleSingleAction action)
		{
			return ContainsIntValue(action, "idUnit");
		}

		public static bool ContainsMana(this IBattleSingleAction action)
		{
			return ContainsIntValue(action, "mana");
		}

		public static bool ContainsidUnitNewDictionary(this IBattleSingleAction action)
		{
			return ContainsIntValue(action, "idUnitNewDictionary");
		}

		public static int GetIdUnitNewDictionary(this IBattleSingleAction action)
		{
			return GetIntValue(action, "idUnitNewDictionary");
		}

		public static bool ContainsNewIdUnit(this IBattleSingleAction action)
		{
			return ContainsIntValue(action, "newIdUnit");
		}

		public static int GetNewIdUnit(this IBattleSingleAction action)
		{
			return GetIntValue(action, "newIdUnit");
		}

		public static bool ContainsValueNext(this IBattleSingleAction action)
		{
			return ContainsIntValue(action, "valueNext");
		}

		public static int GetValueNext(this IBattleSingleAction action)
		{
			return GetIntValue(action, "valueNext");
		}

		private static int GetIntValue(this IBattleSingleAction ability, string fieldName)
		{
			if (ability == null)
				throw new ArgumentNullException("ability");

			var source = ability.sourceObject;
			if(source == null)
				throw new ArgumentException("src obj is null in AbilityApplyed");

			// int.MinValue is the missing-field marker shared with ContainsIntValue.
			var value = source.GetInt(fieldName, int.MinValue);
			if (value != int.MinValue)
				return value;

			Log.Trace("Field name: {0}", fieldName);

			// The parameter name passed is the literal "fieldName", so the actual field name
			// appears only in the trace log.
			throw new ArgumentException("Field not found", "fieldName");
		}

		private static bool ContainsIntValue(this IBattleSingleAction ability, string fieldName)
		{
			// A null action throws ArgumentException here, whereas GetIntValue throws
			// ArgumentNullException.
			if (ability == null)
				throw new ArgumentException("AbilityApplyedByUnit");

			var source = ability.sourceObject;
			if(source == null)
				throw new ArgumentException("src obj is null in AbilityApplyed");

			var value = source.GetInt(fieldName, int.MinValue);
			// Fields that hold int.MinValue are reported as absent.
			return value != int.MinValue;
		}
	}
}
