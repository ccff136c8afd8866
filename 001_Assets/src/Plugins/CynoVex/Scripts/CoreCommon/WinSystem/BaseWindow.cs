/*
 * Base class for UI windows driven by the window manager; a window counts as open exactly while it
 * holds a BaseWindowInfo. Show stores the info, activates the object and plays an open animation.
 * Close runs OnClose and then a close animation whose completion clears state, hides the object
 * and raises OnWinClose. The animation comes from an IOpenCloseAnimation component or falls back
 * to one that finishes at once. An animation still running when a new show or close begins is
 * reset rather than awaited.
 */
using System;
using UnityEngine;

namespace NorleTia.WinSystem
{
    public abstract class BaseWindow : BaseWindowToRegister, IComparable<BaseWindow>
    {
        public event Action<BaseWindow> OnWinClose;

        /// <summary>
        /// Read from the show info, so a closed window reports -1 and sorts first in CompareTo.
        /// </summary>
        public int priority
        {
            get {
                return mShowInfo != null ? mShowInfo.priority : -1;
            }
        }

        public virtual bool canBeClosedWithBackButton
        {
            get { return true; }
        }

        #region Internal logic
        public int sortingOrder { get; private set; }

        private bool isClosed
        {
            get { return mShowInfo == null; }
        }
				
		protected bool isAnimationInProgress
		{
			get{ return mAnimation.isShowInProgress || mAnimation.isCloseInProgress; }
		}
		
        /// <summary>
        /// OnSortingOrderUpdating runs while sortingOrder still holds the old value; the abstract
        /// handler runs after it changes.
        /// </summary>
        public void SetSortingOrder(int sortingOrder)
        {
            OnSortingOrderUpdating(sortingOrder);
            this.sortingOrder = sortingOrder;
            SortingOrderUpdatedHandler(sortingOrder);
        }

        protected abstract void SortingOrderUpdatedHandler(int sortingOrder);

        public int CompareTo(BaseWindow other)
        {
            if (priority < other.priority)
            {
                return -1;
            }
            else if (other.priority < priority)
            {
                return 1;
            }
            return 0;
        }
		
		public virtual void TryClose()
        {
            if (!isClosed)
            {
                Close();
            }
        }

		public override BaseWindow GetWindowInstance()
		{
			return this;
		}
		#endregion

        /// <summary>
        /// A repeated call during a close animation skips OnClose, so OnClose runs once per close.
        /// If any animation is running, it is reset and the close finishes immediately instead of
        /// animating.
        /// </summary>
        public void Close()
        {
            if (isClosed)
            {
                Debug.LogException(new Exception("[winSystem.BaseWindow] window is already closed"));
                return;
            }

            if (!mAnimation.isCloseInProgress)
            {
                OnClose();
            }

            if (isAnimationInProgress)
            {
                mAnimation.ResetToCloseState();
                OnCloseAnimFinished();
            }
            else
            {
                RunCloseAnimation();
            }
        }

        /// <summary>
        /// Called by the manager; the animation is created on the first show and reused afterwards.
        /// </summary>
        internal void Show(BaseWindowInfo info)
        {
            this.mShowInfo = info;
            gameObject.SetActive(true);

            if (mAnimation == null)
            {
                mAnimation = CreateOpenCloseAnimation();
            }

            OnBeforeOnShow();
            this.onShow(info);
            
            // If a close is already in progress at this point, such as one started from onShow, it
            // is finished at once instead of playing the open animation.
            if (mAnimation.isCloseInProgress)
            {
                mAnimation.ResetToCloseState();
                OnCloseAnimFinished();
            }
            else
            {
				if (isAnimationInProgress)
				{
					mAnimation.ResetToCloseState();
				}
                RunOpenAnimation();
            }
        }
        
        /// <summary>
        /// Clears state and hides the window without raising OnWinClose.
        /// </summary>
        internal void Terminate()
        {
            ClearState();
        }

        #region Hook methods

        internal BaseWindowInfo GetInfo()
        {
            return mShowInfo;
        }

        protected virtual void OnSortingOrderUpdating(int sortingOrder)
        {

        }

        protected virtual void onShow(BaseWindowInfo info)
        {
        }

        protected virtual void OnBeforeOnShow()
        {

        }
        #endregion

        #region Cycling methods
        /// <summary>
        /// Windows start hidden until Show gives them info.
        /// </summary>
        protected void Awake()
        {
            Init();
            if (isClosed)
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Clears state only while still open, then always calls Clear.
        /// </summary>
        protected void OnDestroy()
        {
            if (!isClosed)
            {
                ClearState();
            }
            Clear();
        }
        #endregion

        #region Hooks
        protected virtual void Init()
        {
        }
		
        protected virtual void Clear()
        {
        }

        protected virtual void OnClose()
        {
        }

        protected virtual void OnBeforeClearState()
        {
        }

        protected virtual void OnClearState()
        {
        }
		
		/// <summary>
		/// Looks for an animation component on the same object; without one, open and close
		/// complete synchronously.
		/// </summary>
		protected virtual IOpenCloseAnimation CreateOpenCloseAnimation()
        {
            var anim = GetComponent<IOpenCloseAnimation>();
            if (anim == null)
            {
                anim = new WindowEmptyAnimation();
            }
            return anim;
        }

        protected virtual void OnShowAnimFinished()
        {
        }

        /// <summary>
        /// State is cleared before OnWinClose is raised, so listeners see the window already closed
        /// and hidden.
        /// </summary>
        protected virtual void OnCloseAnimFinished()
        {
            ClearState();
            OnWinClose.Fire(this);
        }
        protected virtual void OnCloseAnimStart()
        {
        }
        #endregion

        #region Internal methods
        private void RunOpenAnimation()
        {
            mAnimation.Show(OnShowAnimFinished);
        }

        private void RunCloseAnimation()
        {
            OnCloseAnimStart();
            mAnimation.Close(OnCloseAnimFinished);
        }

        /// <summary>
        /// The hooks run while mShowInfo is still set, so they can read the info; a running
        /// animation is reset to its closed state before the object is hidden.
        /// </summary>
        private void ClearState()
        {
            OnBeforeClearState();
            OnClearState();
			if( isAnimationInProgress )
			{
				mAnimation.ResetToCloseState();
			}
            this.gameObject.SetActive(false);
            mShowInfo = null;
        }

        #endregion

        private IOpenCloseAnimation mAnimation;
        private BaseWindowInfo mShowInfo;
    }
}
