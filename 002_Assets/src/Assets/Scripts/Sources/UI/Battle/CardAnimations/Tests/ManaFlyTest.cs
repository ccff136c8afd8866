/*
 * Inspector button that starts a new ManaMovementAnimation of Effect from source to Target on
 * every press.
 */
using NorleTia;
using M3.Animations;
using UnityEngine;

namespace UI.Battle.CardAnimations.Test {
    public class ManaFlyTest : MonoBehaviour
    {
        public ManaAddEffect Effect;
        public Transform Target;
        public Transform source;

        [InspectorButton]
        public void Launch()
        {
            StartCoroutine(new ManaMovementAnimation(Effect, Target, source).PlayAndWaitForCompletion());
        }
    }
}
