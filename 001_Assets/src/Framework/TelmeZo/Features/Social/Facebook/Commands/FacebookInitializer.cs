/*
 * Wraps FB.Init so the SDK is initialized once. Init starts it only from the not-initialized
 * state, and the state property moves from in-progress to initialized lazily, when it is read
 * after the SDK reports ready. WaitForInitialization lets a coroutine poll that property each
 * frame. The state lives in one static field shared by all callers.
 */
using System;
using System.Collections;
using Facebook.Unity;
using UnityEngine;

namespace NorleTia.Social.Facebook
{
    public static class FacebookInitializer
    {
        public enum InitializationState
        {
            NotInitialized,
            InitializationInProgress,
            Initialized,
        }

        private static InitializationState _currentInitializationState;

        /// <summary>
        /// In every early-return case the callback runs immediately, including while initialization
        /// is still in progress.
        /// </summary>
        public static void Init(InitDelegate onInit = null)
        {
            switch (state)
            {
                case InitializationState.Initialized:
                    if (onInit != null)
                    {
                        onInit();
                    }
                    return;

                case InitializationState.InitializationInProgress:
                    Log.Warning("Facebook initialization in progress, prevent call to FB.Init again.");
                    if (onInit != null)
                    {
                        onInit();
                    }
                    return;
            }
            // Covers an SDK initialized by a direct FB.Init call elsewhere; the stored state is
            // left unchanged here.
            if (FB.IsInitialized)
            {
                Log.Error("Facebook initialized from concurrent system. Replace all FB.Init calls to use FacebookInitializer.Init");
                if (onInit != null)
                {
                    onInit();
                }
                return;
            }
            FB.Init(onInit, null);
            _currentInitializationState = InitializationState.InitializationInProgress;
            SuppressJNILogs();
        }

        private static void SuppressJNILogs()
        {
            AndroidJNIHelper.debug = false;
        }

        public static InitializationState state
        {
            get
            {
                switch (_currentInitializationState)
                {
                    case InitializationState.NotInitialized:
                    case InitializationState.Initialized:
                        return _currentInitializationState;
                    case InitializationState.InitializationInProgress:
                        // No callback updates the stored state, so this read is the only place
                        // that records completion.
                        if (FB.IsInitialized)
                        {
                            _currentInitializationState = InitializationState.Initialized;
                        }
                        SuppressJNILogs();
                        return _currentInitializationState;
                }
                throw new ArgumentOutOfRangeException();
            }
        }


        /// <summary>
        /// Because this is an iterator, it throws only when first advanced, for example by
        /// StartCoroutine, not when it is called.
        /// </summary>
        public static IEnumerator WaitForInitialization()
        {
            if (state == InitializationState.NotInitialized)
            {
                throw new InvalidOperationException("Call FacebookInitializer.Init first");
            }
            while (state != InitializationState.Initialized)
            {
                yield return null;
            }
            yield break;
        }
    }
}
