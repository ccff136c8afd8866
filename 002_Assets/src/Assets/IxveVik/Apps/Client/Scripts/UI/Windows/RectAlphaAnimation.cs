/*
 * Fades a UIRect's alpha between 0.01 and 1 with DOTween and turns its GameObject on and off. Show
 * activates the object and fades in; Hide fades out and deactivates the object only when the fade
 * ends. The completion events fire after that. Every tween uses this instance as its id, so
 * starting a new fade or calling an instant variant kills the running tween.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace UI.Windows
{
    public class RectAlphaAnimation
    {
        private const float SHOW_ALPHA = 1f;
        /// <summary>
        /// The hidden state keeps alpha at 0.01, and the object is deactivated as well.
        /// </summary>
        private const float HIDE_ALPHA = 0.01f;
        private readonly UIRect _alphaWidget;

        private readonly float _animTime;
        private readonly bool _hideAsDefault;

        public RectAlphaAnimation(UIRect alphaWidget, float animTime, bool hideAsDefault)
        {
            _alphaWidget = alphaWidget;
            _animTime = animTime;
            _hideAsDefault = hideAsDefault;
        }

        public bool isActive
        {
            get { return _alphaWidget.cachedGameObject.activeSelf; }
        }

        public event Action OnShowComplete;
        public event Action OnHideComplete;

        public void Show()
        {
            // The fade-in always starts from 0.01, even if the widget is already visible.
            _alphaWidget.alpha = HIDE_ALPHA;
            _alphaWidget.cachedGameObject.SetActive(true);
            AnimateTo(SHOW_ALPHA).OnComplete(ShowCompleteHandler);
        }

        public void Hide()
        {
            // Fades out from the current alpha. The object stays active until the tween completes.
            AnimateTo(HIDE_ALPHA).OnComplete(HideCompleteHandler);
        }

        public void ShowInstant()
        {
            ClearTweener();
            _alphaWidget.alpha = SHOW_ALPHA;
            _alphaWidget.cachedGameObject.SetActive(true);
        }

        public void HideInstant()
        {
            ClearTweener();
            _alphaWidget.alpha = HIDE_ALPHA;
            _alphaWidget.cachedGameObject.SetActive(false);
        }

        public void ResetAll()
        {
            if (_hideAsDefault)
            {
                HideInstant();
            }
            else
            {
                ShowInstant();
            }
        }

        public void ClearTweener()
        {
            // Killing without completing skips OnComplete, so an interrupted fade raises neither
            // event.
            DOTween.Kill(this);
        }

        private void ShowCompleteHandler()
        {
            OnShowComplete.Fire();
        }

        private void HideCompleteHandler()
        {
            _alphaWidget.cachedGameObject.SetActive(false);
            OnHideComplete.Fire();
        }

        private Tweener AnimateTo(float alpha)
        {
            ClearTweener();
            // Linear tween from the current alpha. Example: with animTime 0.5, going from 0.01 to
            // 1 passes about 0.5 at 0.25 seconds.
            var tweener = DOTween.To(x => _alphaWidget.alpha = x, _alphaWidget.alpha, alpha, _animTime);
            tweener.SetEase(Ease.Linear);
            tweener.SetId(this);
            return tweener;
        }
    }
}
