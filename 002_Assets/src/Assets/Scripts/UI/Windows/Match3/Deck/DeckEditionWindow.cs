/*
 * Runs the deck editor window, which switches between a faction picker and a deck editor. onShow
 * validates the window info, wires the bottom bar buttons and either opens the picker for a new
 * deck or loads the deck whose id matches deckEditId. SetState toggles the panels and the bottom
 * bar, and raises OnEditionStarted whenever it enters deck editing. Deck updates refresh the cards
 * only while editing, and OnClose removes every handler added here.
 */
using System;
using Model;
using UI.Deck;
using UI.Windows.Match3.Wnd.DeckSelection;
using User;

namespace UI.Windows.Match3.Deck
{
    public class DeckEditionWindow : Window
    {
        public DeckGUIBottom guiBottom;

        public SelectFractionUIView selectFraction;
        public EditDeckState editDeck;
        public UnityEngine.GameObject editDeckScrollWindow;
        public UnityEngine.GameObject editDeckTopGUI;

        private DeckEditionWindowState _state;
        private DeckEditionWindowInfo _windowInfo;
        private UserDeckInfo _deckInfo;

        protected override EWindowType WindowType { get { return EWindowType.DeckEdition; } }
        public override bool isWholeScreenWindow { get { return true; } }
        public override bool isNeedToUseBlur { get { return false; } }

        /// <summary>
        /// Raised each time the window switches into the EditDeck state, including for a newly
        /// created deck.
        /// </summary>
        public event Action OnEditionStarted;

        protected override void onShow(NorleTia.WinSystem.BaseWindowInfo info)
        {
            base.onShow(info);
            _windowInfo = info as DeckEditionWindowInfo;

            // A window opened without info, or with info that has no deck data, cannot work, so it
            // fails immediately.
            if (_windowInfo == null || _windowInfo.userDeckInfo == null)
                throw new InvalidOperationException("_windowInfo || _deckInfo == null");

            _deckInfo = _windowInfo.userDeckInfo;
            guiBottom.onNewDeckPress += ToChooseFaction;
            guiBottom.onBackPress += BackButton;
            guiBottom.onDeleteDeckPress += DeleteDeck;
            // This is called directly rather than waiting for a deck update.
            OnInitComplete();

            Main.Game.GetModel()
                .tutorialSystem.MarkTutorialAsCompleted("deckWithNewCard");
        }

        /// <summary>
        /// Removing a handler that was never added is a no-op for C# events, so both OnUpdate
        /// removals are harmless.
        /// </summary>
        protected override void OnClose()
        {
            _deckInfo.OnUpdate -= OnUpdateInfo;
            _deckInfo.OnUpdate -= OnInitComplete;
            guiBottom.onNewDeckPress -= ToChooseFaction;
            guiBottom.onBackPress -= BackButton;
            guiBottom.onDeleteDeckPress -= DeleteDeck;
        }

        /// <summary>
        /// Unsubscribing itself before subscribing OnUpdateInfo makes this a one-time step. If
        /// isNewDeck is not true and no deck matches deckEditId, neither panel is entered.
        /// </summary>
        void OnInitComplete()
        {
            _deckInfo.OnUpdate -= OnInitComplete;
            _deckInfo.OnUpdate += OnUpdateInfo;

            if ((_windowInfo.isNewDeck.HasValue) && _windowInfo.isNewDeck.Value)
                ToChooseFaction();
            else if (GetDeckToEdit() != null)
                ToEditDeck(GetDeckToEdit());
        }

        /// <summary>
        /// Deck data updates matter only while editing, where they redraw the cards.
        /// </summary>
        void OnUpdateInfo()
        {
            switch (_state)
            {
                case DeckEditionWindowState.EditDeck:
                    editDeck.UpdateAllCards();
                    break;
            }
        }

        /// <summary>
        /// Deletion is offered only while editing a deck, and only after the player confirms in a
        /// message box.
        /// </summary>
        void DeleteDeck()
        {
            if (_state != DeckEditionWindowState.EditDeck) return;
            UI.Windows.Match3.Wnd.MessageBox.WndMessageBox.ShowLocalized("ET_APPROVE_DECK_REMOVE",
                new UI.Windows.Match3.Wnd.MessageBox.MessageBoxButtonInfo[]
                {
                    new UI.Windows.Match3.Wnd.MessageBox.MessageBoxButtonInfo
                    {
                        type = UI.Windows.Match3.Wnd.MessageBox.MessageBoxButtonType.CustomRed,
                        customButtonTitle = "ET_DELETE",
                        onPressButton = CloseWindowAndDeleteCurrenlyEditedDeck
                    },
                    new UI.Windows.Match3.Wnd.MessageBox.MessageBoxButtonInfo
                    {
                        type = UI.Windows.Match3.Wnd.MessageBox.MessageBoxButtonType.Cancel
                    }
                });
        }

        /// <summary>
        /// The window closes and the deck selection window is shown, opened with the same deck data
        /// and collections flag, before the deck is removed from the deck data.
        /// </summary>
        private void CloseWindowAndDeleteCurrenlyEditedDeck()
        {
            Close();
            DeckSelectionWindowInfo selectWindowInfo = new DeckSelectionWindowInfo(_deckInfo, this._windowInfo.openedFromCollections);
            Singleton<NorleTia.WinSystem.WinManager>.instance.ShowWindow(selectWindowInfo);
            _deckInfo.DeleteDeck(editDeck.currentDeck);
        }

        /// <summary>
        /// The tutorial deck-creation flag is cleared when editing an existing deck and set when
        /// picking a faction.
        /// </summary>
        void ToEditDeck(IUserDeck deck)
        {
            Tutorial.Base.Conditions.DeckCreationModeCondition.SetMode(false);

            SetState(DeckEditionWindowState.EditDeck);
            editDeck.Set(_deckInfo, new EditableDeck(deck));
        }

        void ToChooseFaction()
        {
            Tutorial.Base.Conditions.DeckCreationModeCondition.SetMode(true);

            SetState(DeckEditionWindowState.SelectFraction);
            selectFraction.Set(_deckInfo.catalogue, ToNewDeckEdit);
        }

        /// <summary>
        /// This method is handed to the faction picker and starts editing a fresh deck named after
        /// the chosen faction.
        /// </summary>
        public void ToNewDeckEdit(int factionId)
        {
            SetState(DeckEditionWindowState.EditDeck);
            editDeck.Set(_deckInfo, new EditableDeck(new UserDeck(BuildNewDeckName(factionId), factionId)));
        }

        /// <summary>
        /// The name is the faction title plus the next free number. If no deck starts with the
        /// title, the bare title is used. If only "Elves" exists, the result is "Elves 2". If
        /// "Elves 3" exists, the text after its last space, " 3", parses to 3 and gives "Elves 4".
        /// </summary>
        string BuildNewDeckName(int factionid)
        {
            var rootName = _deckInfo.catalogue.GetFactionById(factionid).title;
            var nextIndex = 0;

            foreach (IUserDeck existingDeck in _deckInfo.userDecks)
            {
                if (existingDeck.title.StartsWith(rootName))
                {
                    nextIndex = Math.Max(nextIndex, 2);
                    int lastSpaceCharIndex = existingDeck.title.LastIndexOf(' ');

                    // A title with no space, such as the bare faction name, skips parsing but
                    // still forces at least index 2.
                    if (lastSpaceCharIndex > 0 && lastSpaceCharIndex < existingDeck.title.Length)
                    {
                        var indexString = existingDeck.title.Substring(lastSpaceCharIndex);
                        int index;

                        if (int.TryParse(indexString, out index))
                        {
                            // We've found a deck with the same name. Next index = index + 1
                            if (index >= nextIndex)
                            {
                                nextIndex = index + 1; // Override initial offset
                            }
                        }
                    }
                }
            }

            if (nextIndex > 0)
            {
                rootName = rootName + " " + nextIndex;
            }

            return rootName;
        }

        /// <summary>
        /// Back is ignored on the faction picker. While editing, the editor decides whether to exit
        /// and receives Close to call when it does.
        /// </summary>
        void BackButton()
        {
            switch (_state)
            {
                case DeckEditionWindowState.SelectFraction:
                    return;
                case DeckEditionWindowState.EditDeck:
                    editDeck.TryExit(Close);
                    break;
            }
        }

        /// <summary>
        /// Re-entering the current state does nothing, so OnEditionStarted fires only on an actual
        /// switch into EditDeck.
        /// </summary>
        void SetState(DeckEditionWindowState state)
        {
            if (state == _state) return;
            if (state == DeckEditionWindowState.EditDeck) OnEditionStarted.Fire();

            editDeckTopGUI.SetActive(state == DeckEditionWindowState.EditDeck);
            editDeckScrollWindow.SetActive(state == DeckEditionWindowState.EditDeck);
            selectFraction.gameObject.SetActive(state == DeckEditionWindowState.SelectFraction);
            guiBottom.SetState(state);

            _state = state;
            UpdateAndSortPanels(true);
        }

        /// <summary>
        /// Returns null when deckEditId is not set or no user deck has that id. If several decks
        /// share the id, the first one wins.
        /// </summary>
        IUserDeck GetDeckToEdit()
        {
            foreach (var itDeck in _deckInfo.userDecks)
            {
                if(_windowInfo.deckEditId.HasValue && itDeck.id == _windowInfo.deckEditId.Value)
                    return itDeck;
            }
            return null;
        }
    }
}
