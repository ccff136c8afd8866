/*
 * Lists the effect types treated as continuous in battle, as one shared read-only array reference
 * whose elements can still be reassigned.
 */
namespace Model
{
    public static class ContinousBattleEffects
    {
        public static readonly EffectTypes[] ContinousEffects =
        {
            EffectTypes.Hide,
            EffectTypes.Poison,
            EffectTypes.Shield,
            EffectTypes.Stun,
            EffectTypes.Match3Ignore,
            EffectTypes.Match3MoreOthersIgnore,
            EffectTypes.ShieldHoly,
            EffectTypes.AddMana,
            EffectTypes.Veteran
        };
    }
}
