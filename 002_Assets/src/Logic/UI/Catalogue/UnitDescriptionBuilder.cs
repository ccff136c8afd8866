/*
 * Builds plain strings about units: a multi-line summary of core stats followed by abilities, an
 * abilities-only list, and localized effect lines built from catalogue templates.
 */
using System.Collections.Generic;
using System;
using System.Text;
using JetBrains.Annotations;
using Model;

namespace UI.Battle
{
	/// <summary>
	/// Класс-строитель описнаи юнитов. Конкретнее - эффектов и типа атак/ходы/очки здоровья и т.п.
	/// </summary>
	public static class UnitDescriptionBuilder
	{
		public static string GetUnitDescription([NotNull]this IUnitInfo unitInfo)
		{
			if (unitInfo == null) throw new ArgumentNullException("unitInfo");

			// Lines come out as title and id, arena, health, add and move modes, then the
			// abilities block with its header.
			var sb = new StringBuilder();
			sb.AppendFormat("title: {0}, id: {1}", unitInfo.title, unitInfo.id);
			sb.AppendLine();

			sb.AppendFormat("arena: {0}", unitInfo.arenaId);
			sb.AppendLine();

			sb.AppendFormat("health: {0}", unitInfo.health);
			sb.AppendLine();

			sb.AppendFormat("Add: {0}, Move: {1}", unitInfo.boardAdd.ToString(), unitInfo.boardMove.ToString());
			sb.AppendLine();

			sb.Append(GetAbilitiesDescriptionInternal(unitInfo.abilities));
			
			return sb.ToString();
		}
		
		public static string GetAbilitiesDescription(this IUnitInfo unitInfo)
		{
			return GetAbilitiesDescriptionInternal(unitInfo.abilities, true);
		}

		public static string GetEffectsDescription([NotNull] this IUnit unit)
		{
			if (unit == null) throw new ArgumentNullException("unit");
			
			// A unit with no effects, null or empty, yields an empty string rather than a blank
			// line.
			if (unit.effects == null || unit.effects.Length <= 0)
			{
				return string.Empty;
			}

			var sb = new StringBuilder();
			foreach (var effect in unit.effects)
			{
				sb.AppendLine(GetLocalizedEffectDescription(effect));
			}
			return sb.ToString();
		}

		private static string GetLocalizedEffectDescription(IEffect unitEffect)
        {
            var effectInfo = unitEffect.effectInfo;
            if (effectInfo == null)
            {
                // An effect without catalogue info throws instead of producing partial text.
                throw new Exception("effect:" + unitEffect.type + " not found in catalogue");
            }
            var stringTemplate = new StringTemplate(Locale.GetText(effectInfo.title));
        	// Effects without a value substitute 0; the template then receives value and duration
        	// in that order.
        	var value = unitEffect.ContainsValue() ? unitEffect.GetValue() : 0;
        	var duration = unitEffect.duration;
            return stringTemplate.ToString(UnityExtensionsStatic.New(value, duration));
        }

		private static string GetAbilitiesDescriptionInternal(IUnitAbility[] abilities, bool dry = false)
		{
			// No abilities gives the localized no-ability text, whether or not the header was
			// requested.
			if (abilities.IsNullOrEmpty())
			{
				return Locale.GetText("ET_NO_ABILITY");
			}

			var sb = new StringBuilder();
			if (!dry) // skip header
			{
				sb.AppendLine(Locale.GetText("ET_ABILITY"));
			}
			for (var i = 0; i < abilities.Length; i++)
			{
				sb.AppendFormat(abilities[i].title);
				// Line breaks go only between titles: three abilities give two breaks and no
				// trailing newline.
				if (i < abilities.Length - 1)
				{
					sb.AppendLine();
				}
			}
			return sb.ToString();
		}
	}
}
