/*
 * Starts the crossfade screen capture whenever a scene load begins, by subscribing to
 * LoadScene.OnSceneLoadBegin for as long as this component lives.
 */
using UnityEngine;
using NorleTia;
using NorleTia.Components;

namespace Components
{
    public class BeginCrossfadeOnLoadScene : MonoBehaviour
    {
        public void Awake()
        {
            LoadScene.OnSceneLoadBegin += OnSceneLoadBegin;
        }

        public void OnDestroy()
        {
            // The event is static, so each live instance adds one subscription; removing it here
            // keeps the number of subscriptions equal to the number of live instances.
            LoadScene.OnSceneLoadBegin -= OnSceneLoadBegin;
        }

        private static void OnSceneLoadBegin()
        {
            CrossfadeEffect.BeginEffect();
        }
    }
}
