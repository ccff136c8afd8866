/*
 * Sets the state of the journey map from the current step. Step buttons get a complete, current or
 * untouched state from the step order, and map characters are shown or hidden by step and faction.
 * Start builds the character lookup that SetCharactersData reads, so Start has to run first.
 */
using System;
using System.Collections.Generic;
using UI.Common;
using UnityEngine;

namespace UI.Journey
{
	public class JourneyMap : MonoBehaviour
	{
		private const int CHARACTER_APPEARANCE_STEP = 5;
		private const int KNIGHTS_FACTION_MIN_STEP_ID = 200;

		[SerializeField] protected List<JourneyStepButton> _steps;
		[SerializeField] protected List<JourneyMapCharacter> _characters;

		/// <summary>
		/// Keyed by each character's stepId, so Add in Start throws if two characters share a
		/// stepId.
		/// </summary>
		private Dictionary<int, JourneyMapCharacter> _charactersDictionary;

		#region Unity lifecycle

		private void Start()
		{
			_charactersDictionary = new Dictionary<int, JourneyMapCharacter>();
			foreach (var character in _characters)
			{
				_charactersDictionary.Add(character.stepId, character);
			}
		}

		#endregion

		public void SetData(List<Model.Journey.IJourneyStep> stepsData, int currentStep, Action callback, bool prepareMode)
		{
			// Buttons before the current one get true (Complete trigger). Later ones get null,
			// which leaves the animator alone and only stores the callback. The current one gets
			// prepareMode, so true makes it look complete.
			foreach (var button in _steps)
			{
				if (button.orderId < currentStep)
				{
					button.SetData(true, callback);
				}
				else if (button.orderId == currentStep)
				{
					button.SetData(prepareMode, callback);
				}
				else
				{
					button.SetData(null, callback);
				}
			}
		}

		public void SetCharactersData(int currentStep)
		{
			// Example: at step 5 or lower every character is hidden. At step 12 Academy characters
			// are hidden and the others show if their stepId is 12 or more. From step 200 on,
			// Knights characters are hidden instead.
			if (currentStep <= CHARACTER_APPEARANCE_STEP)
			{
				foreach (var character in _charactersDictionary)
				{
					character.Value.Hide();
				}

				return;
			}

			foreach (var character in _charactersDictionary)
			{
				if (currentStep < KNIGHTS_FACTION_MIN_STEP_ID)
				{
					SetCertainCharacter(currentStep, EFaction.Academy, character);
				}
				else
				{
					SetCertainCharacter(currentStep, EFaction.Knights, character);
				}
			}
		}

		private void SetCertainCharacter(int currentStep, EFaction factionToHide, KeyValuePair<int, JourneyMapCharacter> mapCharacter)
		{
			if (mapCharacter.Value.faction == factionToHide)
			{
				mapCharacter.Value.Hide();
			}
			else
			{
				if (mapCharacter.Key >= currentStep)
				{
					mapCharacter.Value.Show();
				}
				else
				{
					mapCharacter.Value.Hide();
				}
			}
		}
	}
}
