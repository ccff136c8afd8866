/*
 * Step button with a hint arrow that shows until the first click sets a PlayerPrefs key, which
 * keeps it hidden in later sessions.
 */
using UnityEngine;

namespace UI.Journey
{
	public class JourneyStepButtonWithArrow : JourneyStepButton
	{
		private const string FIRST_JOURNEY_BUTTON_CLICK_MARKER = "firstBattleButtonClicked";

		[SerializeField] protected GameObject _arrowObject;

		private void OnEnable()
		{
			_arrowObject.SetActive(!PlayerPrefs.HasKey(FIRST_JOURNEY_BUTTON_CLICK_MARKER));
		}

		public override void StartBattle()
		{
			base.StartBattle();
			PlayerPrefs.SetInt(FIRST_JOURNEY_BUTTON_CLICK_MARKER, 1);
		}
	}
}
