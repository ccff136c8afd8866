/*
 * Fades a blackout layer in behind the active window and out when no window is active, using one
 * UITweener played forward or in reverse. The tint widget shows only for click-blocking windows,
 * and is nearly transparent for whole-screen ones. The layer takes the active window's sorting
 * order, and OnAnimComplete switches the object off once a reverse fade ends.
 */
using NorleTia.WinSystem;
using UnityEngine;

namespace UI.Windows.Common
{
    public class WindowBlackout : BaseWindowBackground
    {
        private const float INVISIBLE_ALPHA = 0.01f;
        
        public UITweener animTweener;
        public new UIPanel panel;
        public UIWidget blackWidget;

        public float blackoutValue = 0.62f;

        private bool isAnimationInProgress
        {
            get { return animTweener.isActiveAndEnabled; }
        }

        public override void Init()
        {
            EventDelegate.Set(animTweener.onFinished, OnAnimComplete);
            // The layer starts hidden; UpdateVisibility activates it and plays the fade forward
            // when a window appears.
            gameObject.SetActive(false);

            base.Init();
        }

        public void OnBackClick()
        {
            Singleton<WinManager>.instance.HandleBackButtonAction();
        }

        protected override void UpdateVisibility(BaseWindow activeWindow)
        {
            bool blackoutVisible = this.gameObject.activeSelf;
            if (activeWindow == null)
            {
                if (blackoutVisible)
                {
                    animTweener.PlayReverse();
                }
            }
            else
            {
                if (!blackoutVisible)
                {
                    this.gameObject.SetActive(true);
                    animTweener.PlayForward();
                }
                else if (isAnimationInProgress)
                {
                    animTweener.PlayForward();
                }

                var window = activeWindow as Window;
                bool isWindowVisible = window != null && window.needToBlockClicks;
                if (isWindowVisible)
                {
                    blackWidget.gameObject.SetActive(true);
                    blackWidget.alpha = window.isWholeScreenWindow ? INVISIBLE_ALPHA : blackoutValue;
                }
                else
                {
                    blackWidget.gameObject.SetActive(false);
                }

                Window.SetPanelSortingOrder(this.panel, activeWindow.sortingOrder);
            }
        }

        private void OnAnimComplete()
        {
            // Reverse playback ends at factor 0 and forward playback at 1, so only a finished
            // fade-out deactivates the layer.
            var isNeedDisableBack = Mathf.Approximately(0, animTweener.tweenFactor);
            if (isNeedDisableBack)
            {
                this.gameObject.SetActive(false);
            }
        }
    }
}
