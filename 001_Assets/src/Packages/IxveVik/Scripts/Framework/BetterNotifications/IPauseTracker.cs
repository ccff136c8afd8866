/*
 * Raises Paused with a flag that carries the application's pause state.
 */
using System;

namespace NorleTia.BetterNotifications
{
    public interface IPauseTracker
    {
        event Action<bool> Paused; 
    }
}
