/*
 * A separate contract for animations that can be stopped.
 */
namespace M3.Animations
{
    public interface IAnimationWithStop
    {
        void Stop();
    }
}
