/*
 * Provides the callback bookkeeping for window open and close animations: Show and Close store a
 * callback, and OnAnimationComplete invokes it once. A stored callback is what makes the
 * in-progress properties true, so passing null reports no progress.
 */
using System;
using UnityEngine;

namespace UI.Windows
{
    public class OpenCloseAnimation : NorleTia.WinSystem.IOpenCloseAnimation
    {
        private Action _onCloseCallback;
        private Action _onShowCallback;

        public virtual bool isShowInProgress
        {
            get { return _onShowCallback != null; }
        }

        public virtual bool isCloseInProgress
        {
            get { return _onCloseCallback != null; }
        }

        public virtual void ResetToCloseState()
        {
            ClearAllCallback();
        }

        public virtual void Show(Action callback)
        {
            _onShowCallback = callback;
        }

        public virtual void Close(Action callback)
        {
            // Dropping the show callback means a close that interrupts a show finishes as a close.
            _onShowCallback = null;
            _onCloseCallback = callback;
        }

        public void OnAnimationComplete()
        {
            if (_onShowCallback != null)
            {
                InvokeCallback(_onShowCallback);
            }
            else if (_onCloseCallback != null)
            {
                InvokeCallback(_onCloseCallback);
            }
        }

        private void ClearAllCallback()
        {
            _onShowCallback = null;
            _onCloseCallback = null;
        }
        
        private void InvokeCallback(Action callback)
        {
            // Clearing before invoking lets the callback start a new Show or Close without its
            // callback being wiped.
            ClearAllCallback();
            callback.Invoke();
        }
    }
}
