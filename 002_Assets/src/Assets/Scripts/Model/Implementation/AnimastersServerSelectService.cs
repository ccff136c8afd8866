using System;
using System.Collections;

namespace Model.Impl
{
    /// <summary> Decides which server the game talks to: the address that the game's settings hold. </summary>
    public static class AnimastersServerSelectService
    {
        public static bool isInitialized { get; private set; }

        public static Uri serverUrl { get; private set; }

        public static IEnumerator Initialize()
        {
            if (isInitialized)
                yield break;

            serverUrl = GameSettings.GetGameSettings().serverUri;
            isInitialized = true;
        }
    }
}
