/*
 * Journey map character tagged with a step id and a faction, shown or hidden by toggling its
 * GameObject.
 */
using UI.Common;
using UnityEngine;

namespace UI.Journey
{
	public class JourneyMapCharacter : MonoBehaviour
	{
		[SerializeField]
		public int stepId;
		[SerializeField]
		public EFaction faction;

		public void Show()
		{
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
