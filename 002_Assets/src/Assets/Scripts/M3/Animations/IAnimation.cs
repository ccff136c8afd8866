/*
 * An animation that can be started and asked whether it is still running.
 */
namespace M3.Animations
{
    public interface IAnimation
    {
        void Play();

        bool inProgress { get; }
    }
}
