/*
 * Sets up a dialogue avatar for a character name and labels it with that unit's title from the
 * catalog.
 */
using JetBrains.Annotations;
using Model;
using UI.Components;
using UnityEngine;

namespace UI.Journey
{
	public class JourneyDialogueCharacter : MonoBehaviour
	{
		[SerializeField] protected UnitAvatarController _avatar;
		[SerializeField] protected UILabel _name;

		public void SetData(string charName, [NotNull] ICatalog catalog)
		{
			_avatar.Setup(charName);
			var journeyUnit = catalog.GetUnitByName(charName);
			_name.text = journeyUnit.title;
		}
	}
}
