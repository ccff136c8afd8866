/*
 * Picks the arena backdrop and splitter visuals for the player's arena. Once the profile is ready,
 * it clears every configured parent and adds the prefabs from the matching entry in views. Missing
 * parents or prefabs are skipped one by one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.Battle
{

    public class BattleViewArenaInitializer : MonoBehaviour
    {
        [System.Serializable]
        public class BattleArenaView
        {
            public UIWidget backPrefab;
            public UIWidget splitterPrefab;
        }

        [SerializeField]
        protected List<BattleArenaView> views;

        [SerializeField]
        protected UnityEngine.Transform backParent;

        [SerializeField]
        protected UnityEngine.Transform[] splitterParents;

        /// <summary>
        /// Runs as a coroutine, so the scene keeps rendering while the profile loads.
        /// </summary>
        IEnumerator Start()
        {
            var model = Main.Game.GetModel();
            // Polls once per frame, at end of frame, until the profile controller reports ready.
            // Reading arenaId any earlier would use a profile that is not loaded.
            while (!model.profileController.isReady)
            {
                yield return new WaitForEndOfFrame();
            }
            SetView(Main.Game.GetModel().profileController.profile.arenaId);
        }

        void SetView(int id)
        {
            // Clearing first means a repeated call replaces the visuals instead of stacking a
            // second copy.
            if (backParent)
            {
                backParent.transform.ClearChildren();
            }
            if (splitterParents != null)
            {
                foreach (var parent in splitterParents)
                {
                    if (parent)
                    {
                        parent.transform.ClearChildren();
                    }
                }
            }
            // Arena ids are treated as 1-based: arenaId 1 selects views[0]. An id of 0 or above
            // views.Count throws ArgumentOutOfRangeException from the list indexer.
            var view = views[id - 1];
            if (backParent && view.backPrefab)
            {
                backParent.transform.AddChildSimple(view.backPrefab);
            }
            if (splitterParents != null && view.splitterPrefab)
            {
                // The same splitter prefab is added once under each non-null splitter parent.
                foreach (var parent in splitterParents)
                {
                    if (parent)
                    {
                        parent.transform.AddChildSimple(view.splitterPrefab);
                    }
                }
            }
        }
    }
}
