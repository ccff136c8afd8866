/*
 * Switches between an edit-deck and a create-deck button depending on whether the deck controller
 * has any decks. Each deck info update refreshes the buttons. Set must be called before either
 * press handler, because both use the stored deck info.
 */
using System;
using NorleTia.WinSystem;
using JetBrains.Annotations;
using Model.Profile;
using UI.Windows.Match3.Deck;
using UI.Windows.Match3.Wnd.DeckSelection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UI.Lobby
{
	public class EditOrCreateDeckButton : MonoBehaviour
	{
		public GameObject editDeckButton;
		public GameObject createDeckButton;

		private IUserDeckController _deckController;
		private User.UserDeckInfo _deckInfo;

		public void Set(IUserDeckController deckController, User.UserDeckInfo deckInfo)
		{
			_deckController = deckController;
			_deckInfo = deckInfo;

			// Removing before adding keeps a single subscription when Set is called more than
			// once.
			_deckInfo.OnUpdate -= UpdateState;
			_deckInfo.OnUpdate += UpdateState;

			UpdateState();
		}

		private void UpdateState()
		{
			// A null array and an empty one both count as no decks.
			var noDecks = _deckController.decks == null || _deckController.decks.Length <= 0;
			editDeckButton.SetActive(!noDecks);
			createDeckButton.SetActive(noDecks);
		}

		[UsedImplicitly]
		public void ShowSelectDeckToEdit()
		{
			var deckWndInfo = new DeckSelectionWindowInfo(_deckInfo, true);
			WinManager.instance.ShowWindow(deckWndInfo);
		}

		[UsedImplicitly]
		public void CreateNewDeck()
		{
			var deckWndInfo = new DeckEditionWindowInfo(_deckInfo, true);
			WinManager.instance.ShowWindow(deckWndInfo);
		}

		private void OnDestroy()
		{
			// Guards against destruction before Set ever ran.
			if (_deckInfo != null)
			{
				_deckInfo.OnUpdate -= UpdateState;
			}
		}
	}
}
