/*
 * Board element that forwards lifecycle events to its handlers and holds one pending move tween.
 * SetToInitialState, SetActive and Disappear each build a fresh sequential composite, let every
 * handler append steps to it, and return it without playing it. PendMoveAnimation creates the
 * tween paused, PlayPended starts it, and inProgress releases it once it stops playing.
 */
using System.Collections.Generic;
using System;
using DG.Tweening;
using M3.Animations;
using UnityEngine;

namespace M3.Components
{
    public class Element : MonoBehaviour
    {
        public Colors Color;

        public ElementEventHandler[] EventHandlers;

        private Tween _moveTween;

        public bool inProgress
        {
            get
            {
                if (_moveTween == null)
                    return false;
                // A paused tween reads as not playing, so reading inProgress before PlayPended
                // kills the pending move and leaves PlayPended nothing to play.
                if (_moveTween.IsPlaying())
                    return true;
                _moveTween.Kill();
                _moveTween = null;
                return false;
            }
        }

        public UISprite GetSprite()
        {
            foreach (var gemEvt in EventHandlers)
            {
                var m3ElementEventHandlerWithSprite = gemEvt as ElementEventHandlerWithUISprite;
                // The cast yields null for other handler types. The first handler that has a
                // sprite wins, and null is returned if none has one.
                if (!m3ElementEventHandlerWithSprite)
                    continue;
                return m3ElementEventHandlerWithSprite.GetSprite();
            }


            return null;
        }

        public void PlayPended()
        {
            if (_moveTween == null)
                return;
            _moveTween.Play();
        }

        public IAnimation SetToInitialState()
        {
            return OnEvent((ElementEventHandler handler, ICompositeOfAnimations animationContext) =>
            {
                handler.OnSetToInitialState(animationContext);
            });
        }

        public IAnimation SetActive()
        {
            return OnEvent((ElementEventHandler handler, ICompositeOfAnimations animationContext) =>
            {
                handler.OnSetActive(animationContext);
            });
        }


        public IAnimation Disappear(Point distanceFromFirstDisappearedElement,
            IElementDisappearContext context,
            DisappearStyle style)
        {
            var result = new AnimationsPlayedOneByOne();
            EventHandlers.ForEach(x => x.OnDisappear(distanceFromFirstDisappearedElement, result, context, style));
            return result;
        }

        public void PendMoveAnimation(MonoBehaviour owner, Vector3 localPosFrom, Vector3 localPosTo, float duration,
            Ease ease
            , float delay = 0)
        {
            // Only one move is pending at a time; any earlier tween, paused or running, is killed
            // before it is replaced.
            if (_moveTween != null)
                _moveTween.Kill();
            var transform = gameObject.transform;
            var tweener = transform.DOLocalMove(localPosTo, duration).SetEase(ease);
            _moveTween = tweener.SetDelay(delay).Pause();
        }

        private IAnimation OnEvent(Action<ElementEventHandler, ICompositeOfAnimations> evt)
        {
            var result = new AnimationsPlayedOneByOne();
            EventHandlers.ForEach(x => evt(x, result));
            return result;
        }
    }


    /// <summary>
    /// Hooks for element components. Each default does nothing, and overrides append their steps to
    /// the composite they receive.
    /// </summary>
    public abstract class ElementEventHandler : MonoBehaviour
    {
        public virtual void OnSetToInitialState(ICompositeOfAnimations animations)
        {
        }

        public virtual void OnSetActive(ICompositeOfAnimations animations)
        {
        }


        public virtual void OnDisappear(Point distanceFromFirstDisappearedElement,
            ICompositeOfAnimations animations, IElementDisappearContext context, DisappearStyle style)
        {
        }
    }
}
