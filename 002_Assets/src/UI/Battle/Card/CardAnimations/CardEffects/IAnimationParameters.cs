namespace AnimationSystem
{
    /// <summary> What an animation is built with: its owner and named parameters. </summary>
    public interface IAnimationParameters
    {
    }
}
