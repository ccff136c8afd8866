/*
 * A composite of animations that also exposes the MonoBehaviour that owns it.
 */
using UnityEngine;

namespace M3.Animations
{
    public interface IAnimationsQueueWithOwner : ICompositeOfAnimations
    {
        MonoBehaviour owner { get; }
    }
}
