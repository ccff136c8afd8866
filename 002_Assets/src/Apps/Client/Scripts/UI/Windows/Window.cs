/*
 * Base class for NGUI-panel windows. It turns the subclass's own window type into the type the
 * window system reads, caches every UIPanel under the window, and gives each one a panel sorting
 * order derived from the window's logical sorting order. It also plays optional open and close
 * sounds and picks an open/close animation. Init fills the panel cache and checks the back widget;
 * the sorting handler fills the cache itself if it is still empty.
 */
using NorleTia;
using NorleTia.WinSystem;
using UI;
using UI.Windows;
using UI.Windows.Loading;
using UnityEngine;


namespace UI.Windows
{
    [RequireComponent(typeof (UIPanel))]
    public abstract class Window : BaseWindow
    {
        /// <summary>
        /// Panel order is this constant minus the logical order, so a higher logical order gives a
        /// lower panel sortingOrder.
        /// </summary>
        private const int START_SORT_ORDER = 100;

        [SerializeField] protected UIWidget _backWidget;

        /// <summary>
        /// One shared instance, returned by every window that does not override loadingController.
        /// </summary>
        private static readonly IWindowLoadingController DummyLoadingController =
            new DummyLoadingController();

        /// <summary>
        /// Null until Init or the first sorting update fills it; refreshed only through
        /// UpdateAllPanels.
        /// </summary>
        private UIPanel[] _allPanels;

        [SerializeField] protected Audio.EAudioEventTag _windowOpenSound;

        [SerializeField] protected Audio.EAudioEventTag _windowCloseSound;

        public override WindowType windowType
        {
            // The abstract WindowType value is cast to M3WindowType, and that is what the base
            // windowType property returns.
            get { return (UI.Windows.Match3.M3WindowType) WindowType; }
        }

        protected abstract UI.Windows.Match3.EWindowType WindowType { get; }

        public virtual bool isWholeScreenWindow
        {
            get { return false; }
        }

        public virtual bool isNeedToUseBlur
        {
            get { return true; }
        }

        public virtual bool needToBlockClicks
        {
            get { return true; }
        }

        public virtual bool crossSceneWindow
        {
            get { return false; }
        }

        public virtual IWindowLoadingController loadingController
        {
            get { return DummyLoadingController; }
        }


        public static void SetPanelSortingOrder(UIPanel panel, int logicSortingOrder)
        {
            panel.useSortingOrder = true;
            // Example: logical order 3 gives panel order 97, and logical order 0 gives 100.
            panel.sortingOrder = START_SORT_ORDER - logicSortingOrder;
        }

        public static void SetPanelSortingOrderAboveWindows(UIPanel panel)
        {
            // Logical order -1 gives panel order 101, one above a window at logical order 0.
            SetPanelSortingOrder(panel, -1);
        }

        [InspectorButton]
        protected void UpdateAndSortPanels()
        {
            UpdateAndSortPanels(false);
        }

        protected void UpdateAndSortPanels(bool includeInactive)
        {
            UpdateAllPanels(includeInactive);
            // Re-applies the current order so panels found by the refresh get the same value as
            // the rest.
            SetSortingOrder(sortingOrder);
        }

        [InspectorButton]
        protected void UpdateAllPanels()
        {
            UpdateAllPanels(false);
        }

        protected void UpdateAllPanels(bool includeInactive)
        {
            // Replaces the cache. When includeInactive is false, panels on inactive objects are
            // left out and keep their old order until a refresh that includes them.
            _allPanels = GetComponentsInChildren<UIPanel>(includeInactive);
        }

        protected override void SortingOrderUpdatedHandler(int newSortingOrder)
        {
            // Covers a sorting update that arrives before Init has cached the panels.
            if (_allPanels == null)
            {
                UpdateAllPanels();
            }

            if (_allPanels.Length == 0)
            {
                return;
            }

            // Every cached panel, including the one on this object, gets the same order.
            for (int i = 0; i < _allPanels.Length; ++i)
            {
                SetPanelSortingOrder(_allPanels[i], newSortingOrder);
            }
        }

        protected override void Init()
        {
            base.Init();

            UpdateAllPanels();
            CheckBackWidget();
        }

        protected override void onShow(BaseWindowInfo info)
        {
            // A tag of Invalid means no sound. The sound starts before the base show logic runs.
            if (_windowOpenSound != Audio.EAudioEventTag.Invalid)
            {
                Audio.M3AudioController.PlayEvent(_windowOpenSound);
            }
            base.onShow(info);
        }

        protected override void OnBeforeOnShow()
        {
        }

        protected override void OnCloseAnimStart()
        {
            if (_windowCloseSound != Audio.EAudioEventTag.Invalid)
            {
                Audio.M3AudioController.PlayEvent(_windowCloseSound);
            }
        }

        protected override IOpenCloseAnimation CreateOpenCloseAnimation()
        {
            // An IOpenCloseAnimation component on this object wins. Otherwise full-screen windows
            // fade the back widget and other windows animate their transform.
            var animation = GetComponent<IOpenCloseAnimation>();

            if (animation == null)
            {
                if (isWholeScreenWindow)
                {
                    animation = new AlphaBackAnimation(_backWidget);
                }
                else
                {
                    animation = new DefaultAnimation(transform);
                }
            }

            return animation;
        }

        private void CheckBackWidget()
        {
            // Only windows that the back button can close need a back widget.
            if (!canBeClosedWithBackButton)
                return;

            if (_backWidget == null)
            {
                // A missing widget is logged as an error and does not throw.
                Debug.LogErrorFormat("[{0}] set _backWidget property!", WindowType);
                return;
            }

            if (isWholeScreenWindow)
            {
                return;
            }

            var backCollider = _backWidget.GetComponent<Collider>();
        }
    }
}
