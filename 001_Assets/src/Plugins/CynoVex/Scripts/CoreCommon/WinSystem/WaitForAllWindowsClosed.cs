/*
 * Coroutine yield instruction that Unity polls each frame. It keeps waiting while the manager has
 * open requests that are not blocked, or while any window is active.
 */
using UnityEngine;

namespace NorleTia.WinSystem
{
    public class WaitForAllWindowsClosed : CustomYieldInstruction
    {
        public override bool keepWaiting
        {
            get
            {
                var instance = WinManager.instance;
                if (instance.HasAnyNotBlockedOpenRequests())
                {
                    return true;
                }
                if (instance.GetActiveWindow() != null)
                {
                    return true;
                }
                return false;
            }

        }
    }
}
