/*
 * Trigger on WinManager's window-opened event that fires once per Reset. Subclasses can narrow
 * which windows count by overriding IsNeedFireTriggerFor, or call FireTrigger directly, as the
 * already-opened variant does.
 */
using System;
using NorleTia.WinSystem;
using Tutorial.Base;

namespace Tutorial.EventTriggers.Common
{
    public class TriggerAnyWindowOpened : IGameEventTriger
    {
        private bool _isTriggerFired;

        public Action OnTrigger { get; set; }
        
        public virtual void StartListenGameEvents()
        {
            WinManager.instance.OnWindowOpened += OnWindowOpened;
        }

        public void StopListenGameEvents()
        {
            WinManager.instance.OnWindowOpened -= OnWindowOpened;
        }

        public void Reset()
        {
            _isTriggerFired = false;
        }

        /// <summary>
        /// By default any opened window counts.
        /// </summary>
        protected virtual bool IsNeedFireTriggerFor(WindowType windowType)
        {
            return true;
        }

        private void OnWindowOpened(WindowType obj)
        {
            if (IsNeedFireTriggerFor(obj))
            {
                FireTrigger();
            }
        }

        /// <summary>
        /// Shared once-only guard. Subclasses that fire through other paths still go through this
        /// flag.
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
