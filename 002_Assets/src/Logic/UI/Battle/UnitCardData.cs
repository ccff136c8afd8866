using System;
using System.Linq;
using JetBrains.Annotations;
using Model;
using Model.Impl.BattleEventArgs;
using UI.Battle.UnitCard;

namespace UI.Battle
{
	/// <summary>
	/// Дейтсвия по юниту с указанием базовых параметро.
	/// <remarks>
	/// В батлах и табах это не проконтроллировать, так как конкретный код класса зависит от контекта
	/// </remarks>
	/// </summary>
	public class UnitCardData
	{
		/// <summary>
		/// A shared empty array keeps effects non-null without allocating one per card.
		/// </summary>
		private static readonly IEffect[] EmptyEffects = new IEffect[0];

		/// <summary>
		/// Объект, содержащий данные о юнитах
		/// </summary>
		[NotNull]
		public readonly IUnitInfo info;
		/// <summary>
		/// А это тот, содержащий его текущие параметты
		/// </summary>
		[NotNull]
		public readonly IUnitCoreParameters parameters;
		
		/// <summary>
		/// Главное действие, которое совершает юнит
		/// </summary>
		[NotNull]
		public readonly UnitMainAbilityInfo mainAbility;

		[NotNull] 
		public IEffect[] effects;

		public readonly bool? unitMakesMoveOnThisTurn;
		public int? veteranoRemain;

		[CanBeNull]
		public readonly UnitParameters selectionUnitData;

		public UnitCardData([NotNull] IUnitInfo info, [NotNull] IUnitCoreParameters parameters, [NotNull] UnitMainAbilityInfo mainAbility,
			IEffect[] effects, bool isGray = false, bool? unitMakesMoveOnThisTurn = null, UnitParameters selectionUnitData = null)
		{
			if (info == null) throw new ArgumentNullException("info");
			if (parameters == null) throw new ArgumentNullException("parameters");
			if (mainAbility == null) throw new ArgumentNullException("mainAbility");

			this.info = info;
			this.parameters = parameters;
			this.mainAbility = mainAbility;
			this.effects = effects ?? EmptyEffects;
			this.isGray = isGray;
			this.selectionUnitData = selectionUnitData;
			// A Match3Ignore effect forces unitMakesMoveOnThisTurn to true and overrides the
			// argument.
			if (this.effects.Any(x => x.type == EffectTypes.Match3Ignore))
			{
				this.unitMakesMoveOnThisTurn = true;
			}
			else
			{
				this.unitMakesMoveOnThisTurn = unitMakesMoveOnThisTurn;
			}
		}

		public UnitCardData(IUnitInfo unitInfo, int amount)
			: this(CheckNull(unitInfo), CheckNull(unitInfo), new UnitMainAbilityInfo(unitInfo), false, false)
		{
			this.amount = amount;
		}

		public bool newMarkerOn { get; set; }
		public int amount { get; set; }
		/// <summary>
		/// Признак что карта перекрашена в серый цвет
		/// </summary>
		public bool isGray { get; set; }

		/// <summary>
		/// Юнит по данным которого была заполнена карта
		/// </summary>
		/// <param name="unit">Сам юнит, используемый как внутрибатловый экземпляр прототипа</param>
		public UnitCardData([NotNull] IUnit unit) 
			: this(CheckNull(unit).prototypeUnit, CheckNull(unit), new UnitMainAbilityInfo(unit), CheckNull(unit).effects, false)
		{
			// This runs after the chained constructor has finished. A null veteranoRemain leaves
			// the stars driven only by the Veteran effect.
			if (unit.options == null)
			{
				throw new InvalidOperationException("Unit options is null");
			}
			veteranoRemain = unit.options.veteranoRemain;
		}

		public UnitCardData(IUnitInfo unit)
			: this(unit, unit, new UnitMainAbilityInfo(unit), EmptyEffects, isGray: false)
		{
		}
		
		public UnitCardData(IUnitInfo info, IUnitCoreParameters parameters, UnitMainAbilityInfo mainAbility, bool newCard = false, bool gray = false)
			: this(info, parameters, mainAbility, EmptyEffects, gray)
		{
			newMarkerOn = newCard;
		}

		[NotNull]
		private static T CheckNull<T>([CanBeNull]T canBeNull) where T :class
		{
			// Usable inline in chained constructor arguments. It throws NullReferenceException,
			// not ArgumentNullException.
			if (canBeNull == null) throw new NullReferenceException("In constructor");
			return canBeNull;
		}
	}
}
