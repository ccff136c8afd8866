/*
 * Pops a window in by scaling its transform from 0.6 to 1 over 0.12 seconds with OutQuad, and
 * scales it back to 0.6 with InQuad on close. Each finished tween is reported through
 * OnAnimationComplete.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace UI.Windows
{
    public class DefaultAnimation : OpenCloseAnimation
    {
        private const float START_SCALE = 0.6f;
        private const float ANIM_TIME = 0.12f;
        
        private readonly Transform _trans;

        public DefaultAnimation(Transform trans)
        {
            _trans = trans;
        }

        public override void ResetToCloseState()
        {
            base.ResetToCloseState();
            _trans.DOKill();
            _trans.SetScaleXY(START_SCALE);
        }

        public override void Show(Action callback)
        {
            base.Show(callback);
            _trans.SetScaleXY(START_SCALE);
            RunTween(1, Ease.OutQuad);
        }

        public override void Close(Action callback)
        {
            base.Close(callback);
            RunTween(START_SCALE, Ease.InQuad);
        }

        private void RunTween(float targetScale, Ease ease)
        {
            // Any running scale tween is killed first, so a close that interrupts a show starts
            // from the current scale and the killed tween's OnComplete does not fire.
            _trans.DOKill();
            
            _trans.DOScale(targetScale, ANIM_TIME).SetEase(ease).OnComplete(OnAnimationComplete);
        }
    }
}
