/*
 * Activates this backing only on unit-type cards whose main ability matches the configured
 * Ability.
 */
using Model;

namespace UI.Battle.UnitCard
{
	public class UnitMainAbilityBack : UnitCardElement
	{
		public AbilityType Ability;

		public override void Setup(UnitCardData cardData)
		{
			gameObject.SetActive(Ability == cardData.mainAbility.Ability && cardData.info.type == Model.UnitType.Unit);
		}
	}
}
