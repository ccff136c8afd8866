/*
 * Lists the battle action kinds and reads per-kind flags from BattleActionAttribute through
 * reflection. On first use, GetAllAttributes maps every enum value to its attribute, or to a
 * shared default with both flags false, and caches the map in a static field. Later lookups index
 * that cached map.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using NorleTia;

namespace Model
{
	public sealed class BattleActionAttribute : Attribute
	{
		public BattleActionAttribute()
		{
			
		}

		public bool helper
		{
			get; set;
		}

		public bool needsBigView
		{
			get; set;
		}
	}

	public static class BattleActionTypeExtension
	{
		/// <summary>
		/// Stays null until the first GetAllAttributes call fills it.
		/// </summary>
		private static Dictionary<BattleActionType, BattleActionAttribute> _cachedAttributes = null;
		private static BattleActionAttribute GetActionAttribute(this BattleActionType type)
		{
			// Throws KeyNotFoundException for a value outside the enum's declared members, such as
			// (BattleActionType)99, because the map is built only from Enum.GetValues.
			return GetAllAttributes()[type];
		}

		[Obsolete]
		public static bool IsNeedsBigView(this BattleActionType type)
		{
			return GetActionAttribute(type).needsBigView;
		}

		private static Dictionary<BattleActionType, BattleActionAttribute> GetAllAttributes()
		{
			if (_cachedAttributes != null)
				return _cachedAttributes;

			var result = new Dictionary<BattleActionType, BattleActionAttribute>();

			var type = typeof(BattleActionType);
			var attrType = typeof(BattleActionAttribute);

			// A single default instance is shared by every value without the attribute, so
			// changing its properties would affect all of them.
			var defaultValue = new BattleActionAttribute()
			{
				helper = false,
				needsBigView = false
			};

			foreach (BattleActionType action in Enum.GetValues(type))
			{
				var name = Enum.GetName(type, action);
				var members = type.GetMember(name);
				// members[0] is the enum field named by the value, and inherited attributes are
				// not searched.
				var attributes = members[0].GetCustomAttributes(attrType,false);

				var value = attributes.IsNullOrEmpty() ? defaultValue : (BattleActionAttribute)attributes[0];
				result.Add(action, value);
			}

			return _cachedAttributes = result;
		}
	}
}

namespace Model
{
	public enum BattleActionType
	{
		Undefined,
		Attack,
		AttackHero,
		FatigueHero,
		Heal,
		HealHero,
		HealCell,
		HealMass,
		AmplifyAttack,
		AmplifyHealth,
		AmplifyHeal,
		WeakAttack,
		WeakHeal,
		Stun,
		Poison,
		PoisonApply,
		PoisonHero,
		PoisonHeroApply,
		Shield,
		ShieldHoly,
		Hide,
		ManaAdd,
		ManaDecrease,
		Veteran,
		Match3MoreOthersIgnore,
		UnitsAttack,
		TransformUnit,
		ColorsChange,
		AttackPunch,
		AttackMass,
		EffectRemoveUnit,
		EffectRemoveHero,
		Destroy,
		ActivateGroup,
		ArmorOnHero,
		Hypnosis,
		DisableHypnosis
	}
}
