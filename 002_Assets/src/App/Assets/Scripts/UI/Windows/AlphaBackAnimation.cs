/*
 * Fades a back widget's alpha over 0.2 seconds when a window opens or closes, and leaves callback
 * tracking to OpenCloseAnimation. Both fade completions call the same OnAnimationComplete, which
 * invokes whichever of the show or close callbacks is stored.
 */
using System;
using UnityEngine;

namespace UI.Windows
{
    public class AlphaBackAnimation : OpenCloseAnimation
    {
        private const float ANIM_TIME = 0.2f;
        
        private readonly RectAlphaAnimation _alphaAnimation;

        public AlphaBackAnimation(UIRect backWidget)
        {
            _alphaAnimation = new RectAlphaAnimation(backWidget, ANIM_TIME, false);
            _alphaAnimation.OnHideComplete += OnAnimationComplete;
            _alphaAnimation.OnShowComplete += OnAnimationComplete;
        }

        public override void ResetToCloseState()
        {
            base.ResetToCloseState();
            // The stored callbacks are cleared first, then the fade itself is reset.
            _alphaAnimation.ResetAll();
        }

        public override void Show(Action callback)
        {
            base.Show(callback);
            _alphaAnimation.Show();
        }

        public override void Close(Action callback)
        {
            base.Close(callback);
            _alphaAnimation.Hide();
        }
    }
}
