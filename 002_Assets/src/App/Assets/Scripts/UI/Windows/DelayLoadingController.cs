/*
 * Holds back a window's show animation until its content reports loaded, then runs the wrapped
 * animation and completes through it. The nullable flag has three states: null before Show or
 * after Close or Reset, true while shown and waiting, and false once LoadingComplete has been
 * called. Example: Show changes null to true and fires OnStateChanged; LoadingComplete then sets
 * false, fires again and starts the wrapped show, whose completion invokes the show callback.
 */
using System;
using UI.Windows.Loading;
using UnityEngine;

namespace UI.Windows
{
    public class DelayLoadingController : OpenCloseAnimation, IWindowLoadingController
    {
        private readonly NorleTia.WinSystem.IOpenCloseAnimation _wrappedAnimation;

        private bool? _isLoadingInProgress;

        public DelayLoadingController(NorleTia.WinSystem.IOpenCloseAnimation wrappedAnimation)
        {
            _wrappedAnimation = wrappedAnimation;
        }

        public event Action OnStateChanged;

        public bool isLoadingInProgress
        {
            get { return _isLoadingInProgress == true; }
        }

        public override void Show(Action callback)
        {
            base.Show(callback);

            if (_isLoadingInProgress == null)
            {
                // This is the first Show and loading has not finished, so it waits;
                // LoadingComplete starts the wrapped show later.
                SetIsLoadingInProgress(true);
            }
            else
            {
                RunWrapShowAnimation();
            }
        }

        public override void Close(Action callback)
        {
            base.Close(callback);
            
            SetIsLoadingInProgress(null);
            _wrappedAnimation.Close(OnWrapAnimationCloseComplete);
        }

        public override void ResetToCloseState()
        {
            base.ResetToCloseState();

            SetIsLoadingInProgress(null);
            _wrappedAnimation.ResetToCloseState();
        }

        public void LoadingComplete()
        {
            if (_isLoadingInProgress == null)
            {
                // Loading finished before Show, so this records it and the later Show starts the
                // wrapped animation at once.
                SetIsLoadingInProgress(false);
            }
            else
            {
                SetIsLoadingInProgress(false);
                RunWrapShowAnimation();
            }
        }

        private void RunWrapShowAnimation()
        {
            _wrappedAnimation.Show(OnWrapAnimationShowComplete);
        }

        private void OnWrapAnimationShowComplete()
        {
            OnAnimationComplete();
        }

        private void OnWrapAnimationCloseComplete()
        {
            OnAnimationComplete();
        }

        private void SetIsLoadingInProgress(bool? value)
        {
            // OnStateChanged fires only on real transitions.
            if (_isLoadingInProgress == value)
            {
                return;
            }

            _isLoadingInProgress = value;
            OnStateChanged.Fire();
        }
    }
}
