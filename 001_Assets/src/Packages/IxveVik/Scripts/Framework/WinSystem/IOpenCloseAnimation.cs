/*
 * Show and close animations that take completion callbacks, with a flag for each running state and
 * a reset to the closed state.
 */
using System;

namespace NorleTia.WinSystem
{
    public interface IOpenCloseAnimation
    {
        bool isShowInProgress { get; }
        bool isCloseInProgress { get; }

        void ResetToCloseState();
        void Show(Action onComplete);
        void Close(Action onComplete);
    }
}
