/*
 * Pairs an effect type with its title, both read-only.
 */
namespace Model
{
    public interface IEffectInfo
    {
        EffectTypes type { get; }
        string title { get; }
    }
}
