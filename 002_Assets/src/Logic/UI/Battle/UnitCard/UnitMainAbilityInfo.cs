/*
 * Derives a unit's main ability and its current and base values from core parameters, preferring
 * attack over healing.
 */
using System;
using JetBrains.Annotations;
using Model;

namespace UI.Battle.UnitCard
{
	/// <summary>
	/// Неизменяемый объект содержащий информация относительно тоого,
	/// какие действия может делать юнит, а так же его базовое значение дейтсвий
	/// </summary>
	public sealed class UnitMainAbilityInfo
	{
		public readonly AbilityType Ability;
		public readonly int Value;
		public readonly int BaseValue;

		public UnitMainAbilityInfo([NotNull]IUnitCoreParameters info)
		{
			if (info == null) throw new ArgumentNullException("info");

			#region Определение типа атаки юнита
			// Each known attack type maps to its ability; None falls through to the healing check,
			// and any unlisted value throws.
			switch (info.attackType)
			{
				case AttackType.Melee:
					Ability = AbilityType.AttackMelee;
					break;
				
				case AttackType.Distance:
					Ability = AbilityType.AttackDistance;
					break;

				case AttackType.Mass:
					Ability = AbilityType.AttackMass;
					break;

				case AttackType.Punch:
					Ability = AbilityType.AttackPunch;
					break;
					
				case AttackType.None:
					break;

				default:
					throw new ArgumentOutOfRangeException();
			}
			// Any attack wins: Value and BaseValue come from the attack figures and healing is
			// never examined.
			if (Ability != AbilityType.None)
			{
				Value = info.attack;
				BaseValue = info.attackBase;
				return;
			}
			#endregion


			#region Определение типа лечения юнита
			switch (info.healType)
			{
				case HealType.Single:
					Ability = AbilityType.Heal;
					break;
				
				case HealType.Mass:
					Ability = AbilityType.HealMass;
					break;
				
				case HealType.None:
					break;

				default:
					throw new ArgumentOutOfRangeException();
			}
			#endregion

			// With neither attack nor heal, Ability keeps its default and Value and BaseValue
			// remain 0.
			if (Ability == AbilityType.None)
			{
				return;
			}

			Value = info.heal;
			BaseValue = info.healBase;
		}
	}
}
