/*
 * Two-slot dialogue view. Init builds an upper avatar for the first name and, only when exactly
 * two names are given, a lower avatar for the second, mapping each name to its CharacterView.
 * ShowDialogue shows the speaker's text and hides the other character's text. Reset destroys the
 * avatars and clears the map, so it must come before the next Init.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Model;
using UI.Components;
using UnityEngine;

namespace UI.Journey
{
	public class JourneyDialogue : BasicJourneyDialogue
	{
		[Header("Upper")]
		[SerializeField] protected Animator _upperContainer;
		[SerializeField] protected Animator _upperAvatarParent;
		[SerializeField] protected UILabel _upperText;

		[Header("Lower")]
		[SerializeField] protected Animator _lowerContainer;
		[SerializeField] protected Animator _lowerAvatarParent;
		[SerializeField] protected UILabel _lowerText;

		[Header("Common")]
		[SerializeField] protected JourneyDialogueCharacter _avatarPrefab;

		private ICatalog _catalog;
		private readonly Dictionary<string, CharacterView> _characterViews = new Dictionary<string, CharacterView>();
		private CharacterView _upperCharacter;
		private CharacterView _lowerCharacter;

		/// <summary>
		/// True only after Init has built at least one character; the scenario player checks it to
		/// delay closing.
		/// </summary>
		public bool isShown { get; private set; }

		public void Init([NotNull] List<string> characters, [NotNull] ICatalog catalog)
		{
			_catalog = catalog;

			if (characters != null && characters.Count > 0)
			{
				var upperCharacter = _upperAvatarParent.transform.AddChildSimple(_avatarPrefab, true);
				upperCharacter.SetData(characters[0], catalog);

				_upperCharacter = new CharacterView(upperCharacter, _upperContainer, _upperAvatarParent, _upperText, _catalog);
				// Add throws on a name that is already present, which is why Reset must clear the
				// map before Init runs again.
				_characterViews.Add(characters[0], _upperCharacter);

				if (characters.Count == 2)
				{
					var lowerCharacter = _lowerAvatarParent.transform.AddChildSimple(_avatarPrefab, true);
					lowerCharacter.SetData(characters[1], catalog);

					_lowerCharacter = new CharacterView(lowerCharacter, _lowerContainer, _lowerAvatarParent, _lowerText, _catalog);
					_characterViews.Add(characters[1], _lowerCharacter);
				}

				isShown = true;
			}
		}

		public void Reset()
		{
			foreach (var pair in _characterViews)
			{
				pair.Value.HideAll();
			}
			_characterViews.Clear();

			_upperAvatarParent.transform.ClearChildren();
			_lowerAvatarParent.transform.ClearChildren();

			gameObject.SetActive(false);

			_upperCharacter = null;
			_lowerCharacter = null;
			isShown = false;
		}

		public override void ShowDialogue(string charName, string text)
		{
			// charName must be a name registered by Init, or the dictionary lookup throws.
			var charView = _characterViews[charName];
			charView.ShowCharacter(charName, text);

			if (_characterViews.Count > 1)
			{
				// Reached only with two views, so GetFreeCharView always finds the other one here.
				var otherView = GetFreeCharView(charName);
				otherView.HideText();
			}
		}

		public void HideAll()
		{
			foreach (var charView in _characterViews)
			{
				charView.Value.HideAll();
			}
		}

		private CharacterView GetFreeCharView(string charName)
		{
			foreach (var pair in _characterViews)
			{
				if (pair.Key != charName)
				{
					return pair.Value;
				}
			}

			throw new System.InvalidOperationException();
		}
	}
}
