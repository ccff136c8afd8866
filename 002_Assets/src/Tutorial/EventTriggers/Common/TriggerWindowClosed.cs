/*
 * Trigger that fires once per Reset when WinManager reports a closed window whose nameId equals
 * the name of the configured EWindowType.
 */
using System;
using NorleTia.WinSystem;
using Tutorial.Base;
using UI.Windows.Match3;

namespace Tutorial.EventTriggers.Common
{
    public class TriggerWindowClosed : IGameEventTriger
    {
        private bool _isTriggerFired;
        private readonly EWindowType _triggeredWindowType;

        public TriggerWindowClosed(EWindowType triggeredWindowType)
        {
            _triggeredWindowType = triggeredWindowType;
        }

        public Action OnTrigger { get; set; }

        public virtual void StartListenGameEvents()
        {
            WinManager.instance.OnWindowClosed += OnWindowClosed;
        }

        public void StopListenGameEvents()
        {
            WinManager.instance.OnWindowClosed -= OnWindowClosed;
        }

        public void Reset()
        {
            _isTriggerFired = false;
        }

        protected virtual bool IsNeedFireTriggerFor(WindowType windowType)
        {
            // Compares the enum value's ToString name with nameId using ordinal, case-sensitive
            // string equality, so both must match exactly.
            return windowType.nameId == _triggeredWindowType.ToString();
        }

        private void OnWindowClosed(WindowType obj)
        {
            if (IsNeedFireTriggerFor(obj))
            {
                FireTrigger();
            }
        }

        /// <summary>
        /// Once-only guard, also open to subclasses so every firing path respects the flag.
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
