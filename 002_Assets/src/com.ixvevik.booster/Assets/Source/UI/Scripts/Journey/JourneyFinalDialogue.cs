/*
 * Single-character dialogue view. Init builds one avatar for the first name only, and ShowDialogue
 * sends every line to it whatever charName is passed.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Model;
using UnityEngine;

namespace UI.Journey
{
	public class JourneyFinalDialogue : BasicJourneyDialogue
	{
		[SerializeField] protected Animator _characterViewContainer;
		[SerializeField] protected Animator _avatarParent;
		[SerializeField] protected UILabel _text;
		[SerializeField] protected JourneyDialogueCharacter _avatarPrefab;

		private ICatalog _catalog;
		private CharacterView _characterView;

		public void Init([NotNull] List<string> characters, [NotNull] ICatalog catalog)
		{
			_catalog = catalog;

			if (characters != null && characters.Count > 0)
			{
				var character = _avatarParent.transform.AddChildSimple(_avatarPrefab, true);
				character.SetData(characters[0], catalog);

				_characterView = new CharacterView(character, _characterViewContainer, _avatarParent, _text, _catalog);
			}
		}

		public void Reset()
		{
			// Reset and HideAll skip the view when Init built none.
			if (_characterView != null)
			{
				_characterView.HideAll();
			}

			_avatarParent.transform.ClearChildren();
			gameObject.SetActive(false);
			_characterView = null;
		}

		public override void ShowDialogue(string charName, string text)
		{
			// Requires a prior Init with a non-empty list; otherwise _characterView is null.
			_characterView.ShowCharacter(charName, text);
		}

		public void HideAll()
		{
			if (_characterView != null)
			{
				_characterView.HideAll();
			}
		}
	}
}
