/*
 * Accepts an animation of any class type T and returns a T.
 */
namespace M3.Animations
{
    public interface ICompositeOfAnimations
    {
        T AddAnimation<T>(T action) where T : class, IAnimation;
    }
}
