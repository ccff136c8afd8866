/*
 * Shows one card on the arena screen. SetData asks the unit factory for the card image under
 * _viewParent, the creation callback sets the card back one depth above _widget, and
 * ShowUnitInfoWindow opens the stored unit's info window.
 */
using Model;
using UI.Components;
using UI.Windows.Match3.Wnd.WinDeckCard;
using UnityEngine;

namespace UI.Windows.Match3.Wnd.ArenasInfo
{
    public class ArenaCardView : MonoBehaviour
    {
        [SerializeField]
        protected Transform _viewParent;

        private IUnitInfo _unitInfo;

        private UnitFactory _unitFactory;

        [SerializeField]
        protected UIWidget _widget;

        public void SetData(IUnitInfo unitInfo, UnitFactory unitFactory)
        {
            _unitInfo = unitInfo;
            _unitFactory = unitFactory;
            _unitFactory.CreateImage(_viewParent, _unitInfo, OnCreated);
        }

        private void OnCreated(IUnitInfo unitInfo, UnitCardBack unitCardBack)
        {
            // The depth of +1 keeps the card back drawn over the widget.
            unitCardBack.SetDepth(_widget.depth + 1);
        }


        public void ShowUnitInfoWindow()
        {
            WndWinDeckCard.ShowUnitWindow(_unitInfo, 1);
        }
    }
}
