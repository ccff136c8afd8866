/*
 * An effect: its type as an enum and as a string, its duration, parameters and effect info.
 */
using NorleTia;

namespace Model
{
    public interface IEffect
    {
        EffectTypes type { get; }

        string typeString { get; }

        int duration { get; }
        IObject parameters { get; }
        IEffectInfo effectInfo { get; }
    }
}
