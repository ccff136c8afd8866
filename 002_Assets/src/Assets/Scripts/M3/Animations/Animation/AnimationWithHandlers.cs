/*
 * Base for animations that finish on a callback: Play sets inProgress and calls OnPlay, and a
 * subclass must call OnStop to clear it.
 */
using M3.Animations;

namespace M3.Animation
{
    public abstract class AnimationWithHandlers : IAnimationWithStop, IAnimation
    {
        public bool inProgress { get; private set; }

        public void Play()
        {
            inProgress = true;
            OnPlay();
        }

        public abstract void OnPlay();
        public abstract void Stop();

        public void OnStop()
        {
            inProgress = false;
        }
    }
}
