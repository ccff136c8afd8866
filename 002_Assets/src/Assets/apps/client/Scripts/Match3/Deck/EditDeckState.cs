/*
 * Runs the deck editor for one deck. Set binds the deck info and the editable deck, rebuilds the
 * deck list and the collection list, and subscribes to deck-info and tutorial events. Tapping a
 * deck card removes one copy. Tapping a collection card adds one copy if the limits allow. Each
 * change rebuilds both lists and enables saving. Saving shows a wait window and sends the deck to
 * the deck info, and its OnUpdate, OnCreate or OnError events close that window. An exit requested
 * through TryExit with unsaved changes runs only after a successful update. ClearCallbacks
 * unsubscribes and closes the wait window, and it runs on re-Set, on exit and on destroy.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using Audio;
using Model;
using Tutorial.Deck;
using UI.Battle;
using UI.Components;
using UI.Helpers;
using User;
using UI.Windows.Match3.Wnd.MessageBox;
using UI.Windows.Match3.Wnd.Wait;
using UI.Windows.Match3.Wnd.CardCraft;

namespace UI.Deck
{
    public partial class EditDeckState : MonoBehaviour
    {
        /// <summary>
        /// The first card placed in the deck list. It is assigned only while null, so after the
        /// first build it keeps pointing at that pooled card across rebuilds.
        /// </summary>
        public UnitCardVisual firstCardInDeck { get; private set; }

        /// <summary>
        /// The collection card whose unit matches firstCardInDeck, or the first listed collection
        /// card when the deck list is empty. Like firstCardInDeck, it is assigned only once.
        /// </summary>
        public UnitCardVisual cardToAdd { get; private set; }

        public DeckEditionAnimationController animationController;

        public UILabel deckNameLabel;

        public GameObject noCardsInDeckTitle;

        public UIScrollView topScroll;

        public UIScrollView bottomScroll;

        public GameObject[] emptyPlaces;

        public CGCenterOnChild centerComponent;

        public int currentDeck
        {
            get { return _deck.id; }
        }

        /// <summary>
        /// The deck list scrolls to a newly added card only when the deck holds more distinct units
        /// than this number. Otherwise the scroll resets to the start.
        /// </summary>
        public int CardsCountToCenteringOn = 8;

        public EditDeckWindowGUI editDeckGUI;

        public CardsPool userCardsPool;

        public CardsPool allCardsPool;

        public UITable allCardsPoolTable;

        public Animator mainAnimator;

        public UIGrid gridUserDeck;

        public CGGridWTitles gridAllDeck;

        public UILabel notFoundCardsTitle;

        public MultiLabelText deckCountHint;

        public UnitCardVisual deckSmallCardUnit;

        public UnitCardVisual deckBigCardUnit;

        public UnitCardVisual deckSmallCardSpell;

        public UnitCardVisual deckBigCardSpell;

        public HintViewAnimator hint;

        public string deckIsFullBoolName = "deckIsFull";

        private UserDeckInfo _deckInfo;

        private EditableDeck _deck;

        private Action _waitWindowCallback;

        private Action _onExit;

        private UserCollectionInfo _collectionInfo;

        /// <summary>
        /// Holds the unit id of the last added card, or -1 when there is nothing to scroll to. It
        /// is reset to -1 only when a scroll actually starts.
        /// </summary>
        private int _scrollToIndex = -1;

        private bool _notModified;

        private Dictionary<int, UnitCardVisual> _userDeckCardsByUnitId;

        private Dictionary<int, UnitCardVisual> _allCardsByUnitId;

        /// <summary>
        /// The setter keeps the save button in step, enabling it exactly when there are unsaved
        /// changes.
        /// </summary>
        private bool notModified
        {
            get
            {
                return _notModified;
            }

            set
            {
                _notModified = value;
                editDeckGUI.EnableSaveButton(!_notModified);
            }
        }

        [UsedImplicitly]
        private void Awake()
        {
            editDeckGUI.onSaveButton += SaveDeck;
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            ClearCallbacks();
        }

        [UsedImplicitly]
        private IEnumerator Start()
        {
            // _collectionInfo is assigned in Set, which must therefore run before this coroutine
            // first checks readiness.
            while (!_collectionInfo.isReady)
            {
                yield return new WaitForEndOfFrame();
            }

            // waiting while scroll initialization complete
            yield return new WaitForEndOfFrame();
            // Clears centering on the top scroll, as Set also does.
            topScroll.centerOnChild = null;
        }

        public void Set(UserDeckInfo deckInfo, EditableDeck deck, bool resetScrolls = false)
        {
            // Marks the newly bound deck as unmodified first, which also shades the save button.
            notModified = true;

            // Drops subscriptions to the previous deck info before replacing it, so its events
            // stop reaching this view. This also closes any open wait window.
            ClearCallbacks();
            _deckInfo = deckInfo;
            _collectionInfo = Main.Game.GetModel().profileController.collectionInfo;
            _deck = deck;

            topScroll.centerOnChild = null;

            deckNameLabel.text = deck.title;

            if (resetScrolls)
            {
                topScroll.ResetPosition();
                bottomScroll.ResetPosition();
            }

            UpdateAllCards();

            // A second reset after the rebuild returns both scrolls to the start once the new
            // content has been laid out.
            if (resetScrolls)
            {
                topScroll.ResetPosition();
                bottomScroll.ResetPosition();
            }

            topScroll.panel.enabled = true;
            bottomScroll.panel.enabled = true;

            InitCallbacks();
        }

        public void TryExit(Action onExit)
        {
            // Only one exit can be pending. While a save started by an earlier call is in
            // progress, further calls are ignored.
            if (_onExit != null)
            {
                return;
            }

            // On error, ShowError discards the stored exit callback, so the player stays in the
            // editor.
            if (!notModified)
            {
                // Здесь далее происходит async операция сохранения деки, поэтому мы не можем
                // дождаться, пока она будет закончена и сразу возвратить управление
                _onExit = onExit;
                SaveDeck();
            }
            else
            {
                // Nothing to save, so the editor unsubscribes and leaves at once.
                ClearCallbacks();
                onExit.Fire();
            }
        }

        /// <summary>
        ///     Является главным методом обновления UI EditDeckState
        /// </summary>
        public void UpdateAllCards()
        {
            // Order matters: the deck list is built first so firstCardInDeck exists when the
            // collection build picks cardToAdd, and the tutorial receives both cards.
            BuildRebuildUserDeck();
            BuildRebuildAllCards();
            DeckEditionModeTutorial.OnDeckEditModeEnabled(firstCardInDeck, cardToAdd);
            UpdateAnimatorDeckFull();
        }

        private void ClearAndQuit()
        {
            ClearCallbacks();
            _onExit.Fire();
            _onExit = null;
        }

        private void SaveDeck()
        {
            // The wait window's hide action is stored so deck-info events or ClearCallbacks can
            // close the window later.
            _waitWindowCallback = WaitWindow.Show();

            if (_deckInfo == null)
            {
                throw new System.InvalidOperationException("_deckInfo == null");
            }

            _deckInfo.CreateOrUpdateDeck(_deck.GetCurrentDeck());
        }

        private void BuildRebuildUserDeck()
        {
            _userDeckCardsByUnitId = new Dictionary<int, UnitCardVisual>();

            GameObject scrollToGameObject = null;
            int amountOfCards = _deck.GetTotalCount();

            // Clamps each unit's count in the deck to the number the user owns. For example, 3
            // copies in the deck with 2 owned becomes 2.
            foreach (int unitId in _deck.units)
            {
                if (_deckInfo.userUnits.GetItemCount(unitId) < _deck.GetCardCount(unitId))
                {
                    _deck.SetCountOfCards(unitId, _deckInfo.userUnits.GetItemCount(unitId));
                }
            }

            if (_deckInfo == null)
            {
                throw new System.InvalidOperationException("_deckInfo == null");
            }

            deckCountHint.text = amountOfCards + "/" + _deckInfo.maxCardsInDeck;
            userCardsPool.ReleaseAll(false);

            // Resolves the deck's unit ids to catalogue entries and sorts them by mana, rarity and
            // name. The sibling index set below keeps that order in the grid.
            var cards = _deck.units.Select(unitId => _deckInfo.catalogue.GetUnitById(unitId)).ToList();
            cards.Sort(UnitsSortRules.CompareUnitsByManaRarityAndName);

            int i = 0;
            foreach (var unit in cards)
            {
                // Deck cards use the small prefab for their unit type. A tap removes one copy, and
                // a long tap opens crafting.
                var card = userCardsPool.AllocateObject(
                    unit.type == UnitType.Unit ? deckSmallCardUnit : deckSmallCardSpell, unit.code);
                _userDeckCardsByUnitId.Add(unit.id, card);
                card.SetForCollectionOrDeckView(unit, _deck.GetCardCount(unit.id), false);
                card.SetUpTapCallBack<IUnitInfo>(OnTapUserDeck, unit);
                card.SetUpLongTapCallBack<IUnitInfo>(OnLongTapCard, unit);
                card.transform.SetSiblingIndex(i);
                if (_scrollToIndex == unit.id)
                {
                    scrollToGameObject = card.gameObject;
                }

                if (firstCardInDeck == null)
                {
                    firstCardInDeck = card;
                }

                i++;
            }

            gridUserDeck.Reposition();

            // With the default value of 8, adding a card to a deck of 9 distinct units centers on
            // that card, while a deck of 5 units just resets the scroll.
            if ((scrollToGameObject != null) && (_deck.units.Length > CardsCountToCenteringOn))
            {
                StartCoroutine(WaitAndScrollToCard(scrollToGameObject.transform));
                _scrollToIndex = -1;
            }
            else
            {
                topScroll.ResetPosition();
            }

            for (int index = 0; index < emptyPlaces.Length; index++)
            {
                // Placeholders fill the slots past the deck's distinct units. With 3 units and 5
                // slots, slots 4 and 5 are shown.
                emptyPlaces[index].SetActive(index + 1 > _deck.units.Length);
            }

            noCardsInDeckTitle.SetActive(_deck.GetTotalCount() <= 0);
        }

        private IEnumerator WaitAndScrollToCard(Transform transformToScroll)
        {
            // Centering waits two frame ends after the grid reposition.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            centerComponent.CenterOn(transformToScroll);
        }

        private void BuildRebuildAllCards()
        {
            if (_deckInfo == null)
            {
                throw new System.InvalidOperationException("_deckInfo == null");
            }

            allCardsPool.ReleaseAll(false);
            gridAllDeck.ClearAllObjects();

            // Only units of the deck's faction go into the collection list.
            ItemsFilter filter = ItemsFilter.FilterByFractionId(_deck.factionId);

            var cards = GetSortedUnits();

            foreach (var unit in cards)
            {
                var unitInfo = unit.unit;

                if (!filter.isFilterd(unitInfo))
                {
                    continue;
                }

                // The same clamp as in the deck list, applied here to the owned quantity of each
                // listed unit.
                if (unit.quantity < _deck.GetCardCount(unitInfo.id))
                {
                    _deck.SetCountOfCards(unitInfo.id, unit.quantity);
                }

                // The card shows the copies still available to add. For example, 4 owned with 1 in
                // the deck shows 3.
                int amount = unit.quantity - _deck.GetCardCount(unitInfo.id);
                var card = CreateCard(unitInfo, amount);

                if (cardToAdd == null)
                {
                    if (firstCardInDeck != null)
                    {
                        if (firstCardInDeck.cardInfo.info.id == unitInfo.id)
                        {
                            cardToAdd = card;
                        }
                    }
                    else
                    {
                        cardToAdd = card;
                    }
                }

                gridAllDeck.AddElement(card.gameObject);
            }

            var notFoundCards = new List<IUnitInfo>();

            // Units of this faction that the user owns no copies of are listed after a localized
            // title, each with amount 0.
            foreach (var unitInfo in _collectionInfo.catalog.units)
            {
                if (filter.isFilterd(unitInfo) && !_deckInfo.userUnits.ContainsItem(unitInfo.id))
                {
                    notFoundCards.Add(unitInfo);
                }
            }

            if (notFoundCards.Count > 0)
            {
                notFoundCardsTitle.text = Locale.GetText("ET_NOT_FOUND_YET");
                gridAllDeck.InstantiateAndAddElement(notFoundCardsTitle.gameObject, true);

                foreach (var unitInfo in notFoundCards)
                {
                    gridAllDeck.AddElement(CreateCard(unitInfo, 0).gameObject);
                }
            }

            gridAllDeck.RepositeGrid();
            allCardsPoolTable.Reposition();
        }

        private List<IUserUnitItemInfo> GetSortedUnits()
        {
            var cards = _deckInfo.userUnits.ToList();
            cards.Sort(UnitsSortRules.CompareUnitsByManaRarityAndName);
            return cards;
        }

        private UnitCardVisual CreateCard(IUnitInfo unit, int amount)
        {
            var card = allCardsPool.AllocateObject(
                unit.type == UnitType.Unit ? deckBigCardUnit : deckBigCardSpell, unit.code);
            card.SetForCollectionOrDeckView(unit, amount, false);
            card.SetUpTapCallBack<IUnitInfo>(OnTapAllCards, unit);
            card.SetUpLongTapCallBack<IUnitInfo>(OnLongTapCard, unit);

            return card;
        }

        private void OnLongTapCard(IUnitInfo unit)
        {
            if (_deckInfo == null)
            {
                throw new System.InvalidOperationException("_deckInfo == null");
            }

            // After a craft completes, the collection info and the deck info are both asked to
            // refresh.
            WndCardCraft.Show(
                new WndCardCraftInfo 
                {
                    userCollectionInfo = _collectionInfo,
                    userDeckInfo = _deckInfo,
                    unitId = unit.id,
                    onCraftComplete = () =>
                    {
                        _collectionInfo.UpdateCollectionInfo();
                        _deckInfo.UpdateDeckInfo();
                    }
                });
        }

        private void OnTapUserDeck(IUnitInfo unit)
        {
            notModified = false;

            _deck.RemoveCardFromDeck(unit.id);
            UpdateAllCards();
        }

        private void OnTapAllCards(IUnitInfo unit)
        {
            if (_deckInfo == null)
            {
                throw new System.InvalidOperationException("_deckInfo == null");
            }

            // Holds the maximum number of copies of one card allowed for this rarity.
            int unitsOfThatTypeInDeck = _deckInfo.MaxCardsByRarity(unit.rarity);

            // Checks run in order: owned copies first, then the rarity limit or a full deck. For
            // example, owning 2 with 2 already in the deck gives the no-cards hint even when the
            // rarity limit would allow more.
            if (_deck.GetCardCount(unit.id) >= _deckInfo.userUnits.GetItemCount(unit.id))
            {
                hint.ShowHint(Locale.GetText("ET_NO_CARDS_THAT_TYPE"), EAudioEventTag.DeckCreationError);
            }
            else if ((_deck.GetCardCount(unit.id) >= unitsOfThatTypeInDeck) || (_deck.GetTotalCount() >= _deckInfo.maxCardsInDeck))
            {
                hint.ShowHint(Locale.GetText("ET_DECK_NO_ENOUGH_PLACE"), EAudioEventTag.DeckCreationError);
            }
            else
            {
                notModified = false;

                _deck.AddCardToDeck(unit.id);

                // Remembered so the rebuild can scroll the deck list to this unit's card.
                _scrollToIndex = unit.id;

                UpdateAllCards();
            }
        }

        private void UpdateAnimatorDeckFull()
        {
            if (_deck.GetTotalCount() >= _deckInfo.maxCardsInDeck)
            {
                mainAnimator.SetBool(deckIsFullBoolName, true);
            }
            else
            {
                mainAnimator.SetBool(deckIsFullBoolName, false);
            }
        }

        /// <summary>
        /// Handles OnCreate by giving the editable deck the id assigned to the newly created deck,
        /// then closes the wait window.
        /// </summary>
        private void UpdateCreatedDeck(int id)
        {
            _deck.SetIdToNewDeck(id);
            _waitWindowCallback.Fire();
        }

        /// <summary>
        /// Handles a successful save: rebuilds both lists, marks the deck unmodified, closes the
        /// wait window and completes any pending exit.
        /// </summary>
        private void OnDeckUpdateHandler()
        {
            UpdateAllCards();
            notModified = true;

            HideLoadingBlocker();
            if (_onExit != null)
            {
                ClearAndQuit();
            }
        }

        private void HideLoadingBlocker()
        {
            _waitWindowCallback.Fire();
        }

        /// <summary>
        /// Handles a failed save: drops the pending exit so the editor stays open, closes the wait
        /// window and shows an error message.
        /// </summary>
        private void ShowError()
        {
            _onExit = null;
            HideLoadingBlocker();

            WndMessageBox.ShowMessage("ET_DECK_SAVE_ERROR");
        }

        /// <summary>
        /// Must be paired with ClearCallbacks. Set calls ClearCallbacks first, so subscriptions do
        /// not pile up across repeated Set calls.
        /// </summary>
        private void InitCallbacks()
        {
            DeckEditionModeTutorial.OnHighlightCompleteHandler += BuildRebuildAllCards;
            _deckInfo.OnUpdate += OnDeckUpdateHandler;
            _deckInfo.OnCreate += UpdateCreatedDeck;
            _deckInfo.OnError += ShowError;
        }

        private void ClearCallbacks()
        {
            DeckEditionModeTutorial.OnHighlightCompleteHandler -= BuildRebuildAllCards;

            if (_deckInfo != null)
            {
                _deckInfo.OnUpdate -= OnDeckUpdateHandler;
                _deckInfo.OnCreate -= UpdateCreatedDeck;
                _deckInfo.OnError -= ShowError;
            }

            // Also closes a wait window that is still open, for example when the view is destroyed
            // during a save.
            _waitWindowCallback.Fire();
        }
    }
}
