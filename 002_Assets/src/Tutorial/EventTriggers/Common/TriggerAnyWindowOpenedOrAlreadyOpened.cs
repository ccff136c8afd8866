/*
 * Variant that also fires at once if the given window is pending or open when listening starts,
 * and then keeps listening for later openings.
 */
using NorleTia.WinSystem;
using UI.Windows.Match3;

namespace Tutorial.EventTriggers.Common
{
    public class TriggerAnyWindowOpenedOrAlreadyOpened : TriggerAnyWindowOpened
    {
        private readonly M3WindowType _windowType;
        public TriggerAnyWindowOpenedOrAlreadyOpened(UI.Windows.Match3.EWindowType windowType)
        {
            _windowType = (M3WindowType) windowType;
        }

        /// <summary>
        /// IsNeedFireTriggerFor is not overridden here, so after start the opening of any window
        /// also fires through the base.
        /// </summary>
        public override void StartListenGameEvents()
        {
            if (WinManager.instance.IsWindowPended(_windowType) || WinManager.instance.IsWindowOpened(_windowType))
            {
                FireTrigger();
            }

            base.StartListenGameEvents();
        }
    }
}
