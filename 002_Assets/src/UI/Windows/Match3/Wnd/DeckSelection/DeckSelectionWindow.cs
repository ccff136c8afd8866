/*
 * Lists the user's decks as buttons in a blurred, partial-screen window. The list is rebuilt each
 * time the deck info raises OnUpdate, until OnClose detaches the handlers and destroys the
 * buttons. Tapping a deck either marks it current and closes a frame later, or opens the deck
 * edition window for it. Creating a deck shows a wait window, requests a deck info update, and on
 * that update opens the edition window for a new deck.
 */
namespace UI.Windows.Match3.Wnd.DeckSelection
{
    using System;
    using System.Collections;
    using Audio;
    using NorleTia.WinSystem;
    using DG.Tweening;
    using JetBrains.Annotations;
    using UI.Helpers;
    using UI.Windows.Match3.Deck;
    using UI.Windows.Match3.Wnd.Wait;
    using UnityEngine;
    using Action = System.Action;

    public class DeckSelectionWindow : Window
    {
        public UIGrid buttonsGrid;
        public DeckSelectionButton buttonPrefab;
        public CGCenterOnChild centerComponent;

        public GameObject scrollElems;
        public GameObject scaleElems;
        public UITable scaleTable;

        /// <summary>
        /// With at least this many decks the scrolling layout is shown, otherwise the scaled
        /// layout. For example, with a value of 4, three decks use scaleElems and four use
        /// scrollElems.
        /// </summary>
        public int buttonsCountToScroll;

        private User.UserDeckInfo _userDeckInfo;
        private Action _decksLoadedCallback;
        private DeckSelectionWindowInfo _windowInfo;

        protected override EWindowType WindowType => EWindowType.DeckSelection;
        public override bool isNeedToUseBlur => true;
        public override bool isWholeScreenWindow => false;

        [UsedImplicitly]
        public void OnCreateDeckClicked()
        {
            // WaitWindow.Show returns the action that dismisses it. While this is non-null,
            // OnDeckSelectTap ignores taps.
            _decksLoadedCallback = WaitWindow.Show();
            // Subscribed before UpdateDeckInfo so the update it triggers reaches
            // CreateDeckHandler. Set, which is also subscribed, rebuilds the list on the same
            // event.
            _userDeckInfo.OnUpdate += CreateDeckHandler;
            _userDeckInfo.UpdateDeckInfo();
        }

        protected override void onShow(BaseWindowInfo info)
        {
            base.onShow(info); // ReSharper disable once AssignNullToNotNullAttribute
            _windowInfo = info as DeckSelectionWindowInfo;
            if (_windowInfo == null)
            {
                throw new NullReferenceException("DeckSelectionWindowInfo");
            }

            _userDeckInfo = _windowInfo.deckInfo;
            // Set reruns on every deck info update until OnClose unsubscribes it.
            _userDeckInfo.OnUpdate += Set;
            Set();
        }

        private void Set()
        {
            int count = _windowInfo.userDecks.Length;
            // With no decks the window closes at once instead of showing an empty list.
            if (count <= 0)
            {
                Close();
                return;
            }

            scrollElems.SetActive(count >= buttonsCountToScroll);
            scaleElems.SetActive(count < buttonsCountToScroll);

            Transform center = null;
            // Old buttons are removed first so repeated updates do not stack duplicates.
            buttonsGrid.transform.ClearChildren();
            foreach (var deck in _windowInfo.userDecks)
            {
                var button = buttonsGrid.transform.AddChildSimple(buttonPrefab, true, true);
                // From collections, the select slot gets the edit handler and no edit callback is
                // passed. Tapping a deck then edits it, and the separate edit button is hidden.
                if (_windowInfo.openedFromCollections)
                {
                    button.SetData(deck, OnDeckEditTap);
                }
                else
                {
                    button.SetData(deck, OnDeckSelectTap, OnDeckEditTap);
                }

                button.SetCurrent(deck.id == _userDeckInfo.currentDeckId);
                if (deck.id == _userDeckInfo.currentDeckId)
                {
                    center = button.transform;
                }

                Tutorial.Deck.DeckSelectTutorial.OnDeckSelectButtonCreated(deck.id, button, deck.id == _userDeckInfo.currentDeckId, count);
                Tutorial.Deck.EditCurrentDeckTutorial.OnDeckSelectButtonCreated(button, deck.id == _userDeckInfo.currentDeckId);
            }

            buttonsGrid.Reposition();
            scaleTable.Reposition();
            // Centers the list on the current deck's button. This is skipped when no deck matches
            // currentDeckId.
            if (null != center)
            {
                centerComponent.CenterOn(center);
            }
        }

        protected override void OnClose()
        {
            _userDeckInfo.OnUpdate -= CreateDeckHandler;
            _userDeckInfo.OnUpdate -= Set;
            buttonsGrid.transform.ClearChildren();
        }

        private void OnDeckSelectTap(int id)
        {
            // Ignores deck taps while the create-deck flow is waiting for its update.
            if (_decksLoadedCallback != null)
            {
                return;
            }

            Tutorial.Deck.DeckSelectTutorial.OnSelect(id);
            _windowInfo.SetDeckAsCurrent(id);
            StartCoroutine(WaitFrameAndClose()); //потому что обновление пакета получается непредведуемым
        }

        private IEnumerator WaitFrameAndClose()
        {
            yield return null; //необходимо для того, чтобы дождаться, когда к колбеку не привяжется событие двойного тапа по кнопке
            Close();
        }

        private void OnDeckEditTap(int id)
        {
            // Same descriptor as the create path, but with false and the tapped deck's id. The
            // tutorial is notified before this window closes.
            var wndInfo = new DeckEditionWindowInfo(_userDeckInfo, false, id);
            Singleton<WinManager>.instance.ShowWindow(wndInfo);
            Tutorial.Deck.EditCurrentDeckTutorial.OnSelect(id);
            Close();
        }

        private void CreateDeckHandler()
        {
            // Unsubscribes itself first, so each create request opens the edition window only
            // once.
            _userDeckInfo.OnUpdate -= CreateDeckHandler;
            var wndInfo = new DeckEditionWindowInfo(_userDeckInfo, true);
            // Dismisses the wait window and clears the action, which lets deck-select taps through
            // again.
            _decksLoadedCallback.Fire();
            _decksLoadedCallback = null;
            Singleton<WinManager>.instance.ShowWindow(wndInfo);

            Close();
        }
    }
}
