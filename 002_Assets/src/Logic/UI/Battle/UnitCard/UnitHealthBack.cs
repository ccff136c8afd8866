using JetBrains.Annotations;
using UnityEngine;

namespace UI.Battle.UnitCard
{
	/// <summary>
	/// Метка задней панели карщки здоровья нужна чтобы индцировать что юнит мёртв
	/// при этом выводим тртую панель показывая 0 ХП
	/// </summary>
	public class UnitHealthBack : MonoBehaviour
	{
		[CanBeNull]
		public GameObject Back;

		public void Setup(int hp)
		{
			if (Back == null) return;
			// At 0 hp or below, Back is hidden, which marks the unit as dead.
			Back.SetActive(hp > 0);
		}
	}

	/// <summary>
	/// Значение здоровья юнита (и соответственно, цвет этого значения зависит от того больше или меньше 
	/// текущее значение для юнита относительно его прототипа)
	/// </summary>
	public class UnitHealthValue : UnitMainAbilityValue
	{
		public UnitHealthBack Back;

		public override void Setup(UnitCardData cardData)
		{
			var parameters = cardData.parameters;
			var info = cardData.info;

			// Base comes from the prototype info and current from the live parameters, so the
			// colour shows the change against the prototype.
			SetupWithBaseAndCurrentValues(info.health, parameters.health);
		}

		protected override void SetupWithBaseAndCurrentValues(int baseValue, int currentValue)
		{
			base.SetupWithBaseAndCurrentValues(baseValue, currentValue);

			if (Back != null)
			{
				// Back gets the current value, not the base one.
				Back.Setup(currentValue);
			}
		}
	}
}
