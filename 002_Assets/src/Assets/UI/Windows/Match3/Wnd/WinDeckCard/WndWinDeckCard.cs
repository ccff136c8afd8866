/*
 * Shows one unit card with its title, description and amount. Callers pass ready-made info or a
 * unit, and a unit is turned into info with its title, abilities text and color demands. Each show
 * destroys the previous card and creates a new one from the prefab under the placeholder, then
 * fills the labels. CloseBtn closes the window.
 */
using NorleTia.WinSystem;
using JetBrains.Annotations;
using Main;
using UI.Helpers;

using UnityEngine;
using Model;
using UI.Battle;

namespace UI.Windows.Match3.Wnd.WinDeckCard
{
    public class WndWinDeckCard : Window
    {
        private class WindowInfo : BaseWindowInfo
        {
            public WindowInfo(WinDeckCardInfo info)
            {
                this.info = info;
            }

            public WinDeckCardInfo info { get; private set; }

            public override NorleTia.WinSystem.WindowType windowType { get { return (M3WindowType) EWindowType.WinDeckCard; } }

            public override bool isUrgent { get { return true; } }

            protected override bool isSingle { get { return true; } }
        }

        protected override EWindowType WindowType { get { return EWindowType.WinDeckCard; } }

        public UILabel title;
        public MultiLabelText amountValue;
        public UILabel description;

        /// <summary>
        /// Prefab cloned on every show; _card holds the clone that is currently shown.
        /// </summary>
        public UnitCardVisual cardInstance;
        public Transform cardPlaceHolder;
        UnitCardVisual _card;

        public static void Show(WinDeckCardInfo windowInfo)
        {
            WinManager.instance.ShowWindow(new WindowInfo(windowInfo));
        }

        /// <summary>
        /// The amount defaults to 1, so the count label is shown unless the caller passes 0 or
        /// less.
        /// </summary>
        public static void ShowUnitWindow(IUnitInfo unit, int amount = 1)
        {
            WinManager.instance.ShowWindow(CreateWindowInfoFromUnit(unit, amount));
        }

        private static WindowInfo CreateWindowInfoFromUnit(IUnitInfo unitInfo, int amount)
        {
            var info = new WinDeckCardInfo()
            {
                title = unitInfo.title,
                description = UnitDescriptionBuilder.GetAbilitiesDescription(unitInfo),
                colorDemand = unitInfo.colorDemands,
                unit = unitInfo,
                amount = amount
            };

            return new WindowInfo(info);
        }

        protected override void onShow(BaseWindowInfo info)
        {
            var wInfo = (WindowInfo) info;
            if (_card != null)
            {
                // Removes the card from the previous show so repeated shows do not stack cards
                // under the placeholder.
                Destroy(_card.gameObject);
            }
            _card = cardPlaceHolder.gameObject.AddChild(cardInstance, true, true);

            int amountValue = wInfo.info.amount;
            _card.SetForCollectionOrDeckView(wInfo.info.unit, amountValue, false);
            this.amountValue.text = "x" + amountValue;
            // An amount of 3 shows "x3", while 0 or less hides the label, though its text is still
            // set.
            this.amountValue.gameObject.SetActive(amountValue > 0);

            title.text = wInfo.info.title;
            description.text = wInfo.info.description;
            base.onShow(info);
        }

        [UsedImplicitly]
        public void CloseBtn()
        {
            Close();
        }
    }
}
