/*
 * Opening counterpart of TriggerWindowClosed: it fires once per Reset when WinManager reports an
 * opened window whose nameId equals the configured EWindowType's name. Unlike
 * TriggerAnyWindowOpenedOrAlreadyOpened, it does not look at windows that are already open when
 * listening starts.
 */
using System;
using NorleTia.WinSystem;
using Tutorial.Base;
using UI.Windows.Match3;

namespace Tutorial.EventTriggers.Common
{
    public class TriggerWindowOpened : IGameEventTriger
    {
        private bool _isTriggerFired;
        private readonly EWindowType _windowType;
        
        public TriggerWindowOpened(EWindowType windowType)
        {
            _windowType = windowType;
        }

        public Action OnTrigger { get; set; }

        public void StartListenGameEvents()
        {
            WinManager.instance.OnWindowOpened += WindowOpenedHandler;
        }

        public void StopListenGameEvents()
        {
            WinManager.instance.OnWindowOpened -= WindowOpenedHandler;
        }

        public void Reset()
        {
            _isTriggerFired = false;
        }

        protected virtual bool IsNeedFireTriggerFor(WindowType windowType)
        {
            // Exact, case-sensitive match between the enum name and nameId.
            return windowType.nameId == _windowType.ToString();
        }

        private void WindowOpenedHandler(WindowType obj)
        {
            if (IsNeedFireTriggerFor(obj))
            {
                FireTrigger();
            }
        }
        
        /// <summary>
        /// Once-only guard shared with subclasses. Only Reset clears it.
        /// </summary>
        protected void FireTrigger()
        {
            if (_isTriggerFired)
            {
                return;
            }
            _isTriggerFired = true;
            OnTrigger.Fire();
        }
    }
}
