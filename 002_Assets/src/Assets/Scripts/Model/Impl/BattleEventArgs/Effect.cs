/*
 * Builds battle effects either from a JSON object or from a known effect type, resolving catalog
 * info only for defined types, so effectInfo stays null for Undefined.
 */
using NorleTia;
using NorleTia.JSON;
using JetBrains.Annotations;

namespace Model.Impl.BattleEventArgs
{
    public class Effect : IEffect
    {
        public Effect([NotNull] IObject obj, [NotNull] ICatalog catalog)
        {
            if (catalog == null)
                throw new System.ArgumentNullException("catalog");

            if (obj == null)
                throw new System.ArgumentNullException("obj");

            // The "type" key wins; "name" is read only when "type" is absent or null.
            typeString = obj.GetString("type") ?? obj.GetString("name");

            EffectTypes resultType;
            // A string that does not parse becomes Undefined, while typeString keeps the raw text
            // for messages.
            type = EnumUtils.TryGetValueByLowerCaseString(typeString, out resultType) ? resultType : EffectTypes.Undefined;

            duration = obj.GetInt("duration");

            parameters = obj.GetObjectOrArray("params");

            if (type != EffectTypes.Undefined)
                effectInfo = catalog.GetEffectInfo(type);
        }

        public Effect()
        {
            
        }

        /// <summary>
        /// Leaves duration at zero and gives an empty, mutable parameter object rather than null.
        /// </summary>
        public Effect(EffectTypes effectType, [NotNull] ICatalog catalog)
        {
            type = effectType;
            typeString = type.ToString();

            if (type != EffectTypes.Undefined)
                this.effectInfo = catalog.GetEffectInfo(type);

            this.parameters = new JsonObject();
        }

        public EffectTypes type { get; set; }

        public string typeString { get; set; }

        public int duration { get; set; }
        public IObject parameters { get; set; }
        public IEffectInfo effectInfo { get; private set; }
    }
}
