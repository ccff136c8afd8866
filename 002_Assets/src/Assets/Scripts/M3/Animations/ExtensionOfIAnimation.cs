/*
 * Coroutine helpers that yield once per frame while an animation's inProgress is true; a null
 * animation completes at once.
 */
using System.Collections;
using JetBrains.Annotations;

namespace M3.Animations
{
    public static class ExtensionOfIAnimation
    {
        public static IEnumerator WaitForCompletion([CanBeNull] this IAnimation animation)
        {
            if (animation == null)
                yield break;
            while (animation.inProgress)
                yield return null;
        }

        public static IEnumerator PlayAndWaitForCompletion([CanBeNull] this IAnimation animation)
        {
            // Play runs as soon as this is called, because this method is not itself an iterator.
            if (animation != null)
                animation.Play();
            return animation.WaitForCompletion();
        }
    }
}
