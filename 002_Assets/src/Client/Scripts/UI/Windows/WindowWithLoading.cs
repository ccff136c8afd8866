/*
 * Window whose open/close animation and loading controller are the same DelayLoadingController.
 * That controller wraps the animation Window would have chosen. The back button cannot close the
 * window while loading is in progress.
 */
using NorleTia;
using NorleTia.WinSystem;
using UI.Windows.Loading;
using UnityEngine;


namespace UI.Windows
{
    [RequireComponent(typeof (UIPanel))]
    public abstract class WindowWithLoading : Window
    {
        private DelayLoadingController _delayController;

        public override bool canBeClosedWithBackButton
        {
            get { return !_delayController.isLoadingInProgress; }
        }

        public override IWindowLoadingController loadingController
        {
            get { return _delayController; }
        }

        protected override void Init()
        {
            // Built before base.Init, because the back-widget check there reads
            // canBeClosedWithBackButton, which dereferences this controller.
            _delayController = new DelayLoadingController(base.CreateOpenCloseAnimation());

            base.Init();
        }

        protected override void onShow(BaseWindowInfo info)
        {
            // Replaces Window.onShow entirely: no open sound plays and the base show logic is not
            // called.
            gameObject.SetActive(true);
        }

        protected override IOpenCloseAnimation CreateOpenCloseAnimation()
        {
            return _delayController;
        }

        protected virtual void LoadingComplete()
        {
            // The controller is told first, then this object is deactivated.
            _delayController.LoadingComplete();
            gameObject.SetActive(false);
        }
    }
}
