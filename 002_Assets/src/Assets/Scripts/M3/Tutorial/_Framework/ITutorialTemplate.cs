/*
 * Factory for tutorials bound to a game controller type.
 */
namespace Tutorial.Base
{
    /// <summary>
    /// The type parameter is contravariant, so a template for a base controller type also serves
    /// where a derived controller type is expected.
    /// </summary>
    public interface ITutorialTemplate<in TGameController>
    {
        ITutorial CreateTutorial(TGameController controller);
    }
}
