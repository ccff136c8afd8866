/*
 * Re-raises Unity's quit and pause callbacks as C# events: ApplicationQuitting on quit, and
 * ApplicationResumed only when the pause flag turns false. Pausing itself raises nothing.
 */
using System;
using JetBrains.Annotations;
using NorleTia;

namespace Networking
{
    public class NetworkApplicationDelegates : SingletonBehaviour<NetworkApplicationDelegates>
    {
        public event Action ApplicationQuitting;
        public event Action ApplicationResumed;

        [UsedImplicitly]
        private void OnApplicationQuit()
        {
            if (ApplicationQuitting != null) ApplicationQuitting();
        }

        [UsedImplicitly]
        private void OnApplicationPause(bool pause)
        {
            if (!pause)
            {
                if (ApplicationResumed != null) ApplicationResumed();
            }
        }
    }
}
