using M3.Animations;
using UnityEngine;

namespace AnimationSystem
{
    /// <summary> A scene component that builds one animation of its object from the given parameters. </summary>
    public abstract class AnimationBuilder : MonoBehaviour
    {
        public abstract IAnimation CreateAnimation(IAnimationParameters parameters);
    }
}
