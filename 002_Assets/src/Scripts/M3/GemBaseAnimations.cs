/*
 * Animates a gem's sprite on element events. Activation raises the widget depth by one and scales
 * the sprite up in parallel, and resetting sets the scale back to one and restores the saved
 * depth. The depth is saved in a nullable field, so repeated activations raise it only once, and
 * OnEnable also restores it.
 */
using System;
using System.Collections;
using DG.Tweening;
using JetBrains.Annotations;
using M3.Animations;
using UnityEngine;

namespace M3.Components
{
    public class GemBaseAnimations : ElementEventHandlerWithUISprite
    {
        public float ActivateScale = 1.3f;

        public float Duration = 0.2f;

        public UISprite Sprite;

        private int? _previousDepth;

        public override void OnSetActive(ICompositeOfAnimations animations)
        {
            base.OnSetActive(animations);
            var compositeOfAnimations = animations.AppendParallel();
            compositeOfAnimations.AppendAction(IncreaseWidgetDepth);
            // The step lasts until the DOTween scale tween completes, which is 0.2 seconds with
            // the default Duration.
            compositeOfAnimations.AppendAction(this, () => Sprite.transform.DOScale(Vector3.one * ActivateScale, Duration).WaitForCompletion());
        }

        public override void OnSetToInitialState(ICompositeOfAnimations animations)
        {
            base.OnSetToInitialState(animations);
            animations.AppendAction(() => Sprite.transform.localScale = Vector3.one);
            animations.AppendAction(RestoreDepth);
        }

        public override UISprite GetSprite()
        {
            return Sprite;
        }

        private void IncreaseWidgetDepth()
        {
            var previousDepth = _previousDepth;
            if (previousDepth.HasValue)
                return;
            int depth;
            _previousDepth = depth = ((UIWidget) Sprite).depth;
            ((UIWidget) Sprite).depth = depth + 1;
        }

        private void RestoreDepth()
        {
            var previousDepth = _previousDepth;
            if (!previousDepth.HasValue)
                return;
            ((UIWidget) Sprite).depth = _previousDepth.Value;
            _previousDepth = new int?();
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            RestoreDepth();
        }


        // ReSharper disable once UnusedMember.Local
        private IEnumerator Blink(float duration, float blinks, Color color1, Color color2)
        {
            float initialTime = Time.time;
            float endTime = initialTime + duration;
            Color initialColor = Sprite.color;
            while (Time.time < endTime)
            {
                // The cosine weight starts at 1, which gives color2 from Lerp, and falls to 0,
                // which gives color1, at each odd multiple of pi. With blinks 2 over 1 second, the
                // sprite reaches color1 at 0.5 seconds and heads back to color2, then snaps to its
                // original color.
                double x = (Time.time - initialTime)/duration*Math.PI*blinks;
                double cos = 0.5*(Math.Cos(x) + 1);
                var curve = Color.Lerp(color1, color2, (float) cos);
                Sprite.color = curve;
                yield return null;
            }
            Sprite.color = initialColor;
        }
    }
}
