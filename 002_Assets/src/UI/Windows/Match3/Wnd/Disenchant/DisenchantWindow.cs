/*
 * Summarises the cards of one faction that can be turned into dust. On show, every rarity row is
 * zeroed and then the rows named by the info's entries are filled. The total and the faction dust
 * icon are set before the grid and button table are repositioned. The confirm button runs the
 * info's DisenchantAll and closes. Show wraps the plain info in a private descriptor the window
 * manager can open.
 */
namespace UI.Windows.Match3.Wnd.Disenchant
{
    using System.Collections.Generic;
    using NorleTia.WinSystem;
    using JetBrains.Annotations;
    using UI.Helpers;

    public class DisenchantWindow : Window
    {
        public UITable btnOkTable;
        public SetActiveById dustIcon;
        public List<DisenchantWindowItem> itemsByRarity;
        public UIGrid itemsGrid;
        public UILabel totalDust;
        private WindowInfo _info;

        protected override EWindowType WindowType => EWindowType.Disenchant;

        /// <summary>
        /// Window-system descriptor carrying the disenchant info, with the urgent and single flags
        /// set to true.
        /// </summary>
        private class WindowInfo : BaseWindowInfo
        {
            public readonly DisenchantWindowInfo info;

            public WindowInfo(DisenchantWindowInfo info)
            {
                this.info = info;
            }

            public override WindowType windowType => (M3WindowType)EWindowType.Disenchant;
            public override bool isUrgent => true;
            protected override bool isSingle => true;
        }

        public static void Show(DisenchantWindowInfo info)
        {
            var wndInfo = new WindowInfo(info);
            Singleton<WinManager>.instance.ShowWindow(wndInfo);
        }

        [UsedImplicitly]
        public void DisenchantAll()
        {
            _info.info.DisenchantAll();
            Close();
        }

        protected override void onShow(BaseWindowInfo srcInfo)
        {
            // The cast assumes the descriptor was built by Show.
            _info = (WindowInfo)srcInfo;
            foreach (var i in itemsByRarity)
            {
                i.SetAsZero(_info.info.factionId);
            }

            foreach (var entry in _info.info.entries)
            {
                // Rows are indexed by rarity minus 2, so rarity 2 fills itemsByRarity[0] and
                // rarity 4 fills [2]. The list must be ordered this way and cover every rarity
                // that appears in the entries.
                itemsByRarity[entry.rarity - 2].Set(entry);
            }

            totalDust.text = _info.info.totalDustAmount.ToString();
            dustIcon.Set(_info.info.factionId);

            itemsGrid.Reposition();
            btnOkTable.Reposition();
            base.onShow(_info);
        }
    }
}
