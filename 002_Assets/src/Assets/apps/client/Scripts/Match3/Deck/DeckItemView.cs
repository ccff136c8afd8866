/*
 * Shows one saved deck in a list and lets the player rename it in place. Set binds the deck, its
 * info source and a tap callback, and marks incomplete decks and the currently selected deck. A
 * static field tracks which item is being renamed, so starting an edit cancels any other open
 * edit. Escape or an empty name cancels the edit. A non-empty name is trimmed to the maximum
 * length, written to the deck and sent to the deck info for saving.
 */
using System;
using User;
using UnityEngine;
using JetBrains.Annotations;

namespace UI.Deck
{
    public class DeckItemView : MonoBehaviour
    {
        public UILabel deckName;

        public Transform iconPlace;

        public GameObject incompleteMark;

        public GameObject enterNameContainer;

        public UIInput enterNameInput;

        public GameObject selectedDeckMark;

        private const int DECK_NAME_MAX_LENGTH = 50;

        private IUserDeck _deck;

        private Action<IUserDeck> _onTap;

        private UserDeckInfo _deckInfo;

        /// <summary>
        /// Shared by all instances, so at most one item is in name-edit mode at a time. It is null
        /// when no item is being renamed.
        /// </summary>
        private static DeckItemView _currentNameEditItem;

        public void Set(IUserDeck deck, UserDeckInfo info, Action<IUserDeck> onTap)
        {
            _deckInfo = info;
            _deck = deck;
            _onTap = onTap;
            deckName.text = _deck.title;

            incompleteMark.SetActive(!deck.isCorrect);
            selectedDeckMark.SetActive(deck.id == info.currentDeckId);
        }

        private void Update()
        {
            if (_currentNameEditItem != null)
            {
                // Every item polls Escape, but only the item currently being renamed reacts.
                if ((_currentNameEditItem == this) && (Input.GetKeyUp(KeyCode.Escape)))
                {
                    CancelEditDeckName();
                }
            }
        }

        [UsedImplicitly]
        public void OnTap()
        {
            _onTap.Fire(_deck);
        }

        [UsedImplicitly]
        public void OnDelete()
        {
        }

        [UsedImplicitly]
        public void StartEditDeckName()
        {
            if (_currentNameEditItem != null)
            {
                _currentNameEditItem.CancelEditDeckName();
            }

            _currentNameEditItem = this;
            enterNameInput.value = _deck.title;
            enterNameContainer.SetActive(true);
            // Places the cursor after the last character of the current title.
            enterNameInput.cursorPosition = _deck.title.Length;
            deckName.gameObject.SetActive(false);
            // Gives the input focus through an OnSelect message. With RequireReceiver, Unity logs
            // an error if no component handles it.
            enterNameInput.SendMessage("OnSelect", true, SendMessageOptions.RequireReceiver);
        }

        [UsedImplicitly]
        public void FinishEditDeckName()
        {
            if (enterNameInput.value.Length > 0)
            {
                if (enterNameInput.value.Length > DECK_NAME_MAX_LENGTH)
                {
                    // For example, a 60-character entry is cut to its first 50 characters before
                    // it is saved.
                    enterNameInput.value = enterNameInput.value.Substring(0, DECK_NAME_MAX_LENGTH);
                }

                _deck.title = enterNameInput.value;
                enterNameContainer.SetActive(false);
                deckName.gameObject.SetActive(true);
                _deckInfo.CreateOrUpdateDeck(_deck);
                _currentNameEditItem = null;
            }
            else
            {
                CancelEditDeckName();
            }
        }

        private void CancelEditDeckName()
        {
            enterNameContainer.SetActive(false);
            deckName.gameObject.SetActive(true);
            // Restores the label from the stored title, discarding whatever was typed.
            deckName.text = _deck.title;
            _currentNameEditItem = null;
        }
    }
}
