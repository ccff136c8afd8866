/*
 * Collection screen controller that ties the filter GUI, the faction pages and the deck button to
 * the user's collection. Init subscribes to GUI, page and collection events and starts on faction
 * 1, and any collection update redraws all three parts through UpdateWindow. Filter changes from
 * the GUI are applied after a short delay, and faction buttons slide the pages. When a slide
 * finishes, the GUI filter is reset to that faction.
 */
namespace UI.Collection
{
    using Model;
    using System.Collections;
    using UI.Components;
    using UI.Lobby;
    using UI.Windows.Match3.Wnd.CardCraft;
    using UI.Windows.Match3.Wnd.Disenchant;
    using UnityEngine;
    using User;

    public class CollectionWindow : MonoBehaviour
    {
        public CollectionWindowGUI gui;
        public CollectionItemsPagesController PagesItemsControl;
        public EditOrCreateDeckButton deckButton;

        const int INITIAL_FACTION_ID = 1;

        ItemsFilter _currentFilter;
        User.UserDeckInfo _userDeckInfo;
        User.UserCollectionInfo _userCollectionInfo;
        IGameModel _model;

        Coroutine _applyFilterCo;

        public void Init(User.UserDeckInfo deckInfo)
        {
            _userDeckInfo = deckInfo;
            _model = Main.Game.GetModel();
            _currentFilter = ItemsFilter.FilterByFractionId(INITIAL_FACTION_ID);
            PagesItemsControl.OnPagedToFactionId += SwitchGuiToFaction;
            gui.onFilter += OnNewFilterApply;
            gui.onFactionSwitch += SwitchContentToFaction;
            _userCollectionInfo = _model.profileController.collectionInfo;
            _userCollectionInfo.OnUpdateCollectionInfo += UpdateWindow;
            UpdateDataAndWindow();
        }

        [JetBrains.Annotations.UsedImplicitly]
        void OnDestroy()
        {
            gui.onFilter -= OnNewFilterApply;
            gui.onFactionSwitch -= SwitchContentToFaction;
            _userCollectionInfo.OnUpdateCollectionInfo -= UpdateWindow;
        }

        /// <summary>
        /// Restarting the coroutine means only the latest filter is applied, so several changes
        /// within three frames cause a single rebuild.
        /// </summary>
        void OnNewFilterApply(ItemsFilter filter)
        {
            if (_applyFilterCo != null)
            {
                StopCoroutine(_applyFilterCo);
                _applyFilterCo = null;
            }
            _currentFilter = filter;
            _applyFilterCo = StartCoroutine(ApplyFilterCoroutine());
        }

        IEnumerator ApplyFilterCoroutine()
        {
            //to unblock ui
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            UpdateWindow();
        }

        void ShowInfo(IUnitInfo info)
        {
            // Opening a card clears its new flag only if the user owns it; finishing a craft
            // refreshes the collection data.
            ResetNewFlag(info);
            WndCardCraft.Show(new WndCardCraftInfo
            {
                userCollectionInfo = _userCollectionInfo,
                userDeckInfo = _userDeckInfo,
                unitId = info.id,
                onCraftComplete = UpdateDataAndWindow
            });
        }

        void ResetNewFlag(IUnitInfo info)
        {
            if (!_userCollectionInfo.userUnits.ContainsItem(info.id)) return;
            _userCollectionInfo.ResetNewFlag(info.id);
        }

        void UpdateDataAndWindow()
        {
            // This only asks the collection info to update; the window redraw is left to the
            // UpdateWindow handler subscribed in Init.
            _userCollectionInfo.UpdateCollectionInfo();
        }

        void UpdateWindow()
        {
            PagesItemsControl.Set(_userCollectionInfo, ShowInfo, _currentFilter);
            gui.Set(_userCollectionInfo, _userDeckInfo, _currentFilter);
            deckButton.Set(_model.profileController.deckController, _userDeckInfo);
        }

        void SwitchGuiToFaction(int id)
        {
            // Any other criteria of the previous filter are dropped, and the GUI then shows a
            // plain filter for the faction reached by paging.
            _currentFilter = ItemsFilter.FilterByFractionId(id);
            gui.Set(_userCollectionInfo, _userDeckInfo, _currentFilter);
        }

        void SwitchContentToFaction(int id)
        {
            // Only starts the slide; the GUI follows once the pages report the new faction.
            PagesItemsControl.SetToFaction(id);
        }

        [JetBrains.Annotations.UsedImplicitly]
        public void SellUnusedCards()
        {
            // Uses only the fraction id of the current filter, so other filter criteria do not
            // affect the cost.
            var excessionCost = _userCollectionInfo.GetExcessOfUnitsCost(_currentFilter.fractionId);
            DisenchantWindow.Show(new DisenchantWindowInfo(excessionCost, _userCollectionInfo));
        }
    }
}
