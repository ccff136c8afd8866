/*
 * Offers a choice between two units, one from the left faction and one from the right faction. On
 * show, it resolves one unit id per faction from the window info and fills each card group from
 * the catalog. The info buttons open the card window in info mode for that unit. Selecting a side
 * sends the chosen unit's id once through the info and closes the window. TryClose is empty, so a
 * selection is the only way out.
 */
using NorleTia.WinSystem;
using JetBrains.Annotations;
using Main;
using Model;
using UI.Battle;
using UI.Battle.UnitCard;
using UnityEngine;
using Random = UnityEngine.Random;

namespace UI.Windows.Match3.Wnd.SelectFaction
{
    public class WndSelectFaction : Window
    {
        protected override EWindowType WindowType { get { return EWindowType.SelectFaction; } }
        
        [SerializeField] protected UnitCardGroupOfElements leftCardElements;
        [SerializeField] protected UnitCardGroupOfElements rightCardElements;

        private WndSelectFactioninfo _info;
        private int _leftUnitId;
        private int _rightUnitId;
        /// <summary>
        /// Faction ids for the two sides; the defaults are 1 and 2, and the inspector can override
        /// them.
        /// </summary>
        [SerializeField] protected int leftFactionId = 1;
        [SerializeField] protected int rightFactionId = 2;
        /// <summary>
        /// Set on the first selection so repeated taps before the window closes send only one
        /// choice.
        /// </summary>
        private bool _cardSelected;

        public static void Show(WndSelectFactioninfo info)
        {
            WinManager.instance.ShowWindow(info);
        }

        protected override void onShow(BaseWindowInfo info)
        {
            _cardSelected = false;
            _info = (WndSelectFactioninfo) info;
            // The ids are resolved once per show and reused by the info buttons. An id is 0 when
            // no candidate unit has that faction.
            _leftUnitId = _info.GetUnitIdByFaction(leftFactionId);
            _rightUnitId = _info.GetUnitIdByFaction(rightFactionId);
            
            SetUpCardElements(_leftUnitId, leftCardElements);
            SetUpCardElements(_rightUnitId, rightCardElements);
            base.onShow(info);
        }

        [UsedImplicitly]
        public void SelectLeft()
        {
            SelectCard(leftFactionId);
        }

        [UsedImplicitly]
        public void SelectRight()
        {
            SelectCard(rightFactionId);
        }

        void SelectCard(int factionId)
        {
            if (_cardSelected)
            {
                return;
            }

            _cardSelected = true;
            // The server receives the unit id found for the faction, not the faction id itself.
            _info.OnFactionSelect(_info.GetUnitIdByFaction(factionId));

            Close();
        }

        [UsedImplicitly]
        public void ShowInfoLeft()
        {
            ShowInfo(_leftUnitId);
        }

        [UsedImplicitly]
        public void ShowInfoRight()
        {
            ShowInfo(_rightUnitId);
        }
        
        private void ShowInfo(int unitId)
        {
            var userInfo = Game.GetModel().profileController.collectionInfo;
            // infoMode opens the card window for viewing only, using the player's collection data.
            CardCraft.WndCardCraft.Show(new CardCraft.WndCardCraftInfo {infoMode = true, userCollectionInfo = userInfo, unitId = unitId});
        }
        
        private void SetUpCardElements(int unitid, UnitCardGroupOfElements elements)
        {
            var catalog = Game.GetModel().catalog;
            var card = catalog.GetUnitById(unitid);
            var cardData = new UnitCardData(card);
            elements.Setup(cardData);
        }

        /// <summary>
        /// Back and close requests do nothing; the window closes only after a selection.
        /// </summary>
        public override void TryClose()
        {
        }
    }
}
