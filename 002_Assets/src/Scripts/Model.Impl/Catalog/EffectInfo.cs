/*
 * Reads an effect's id, code and title from a server object and resolves the code to an
 * EffectTypes value, logging an error when no match is found.
 */
using NorleTia;

namespace Model.Impl.Catalog
{
    public class EffectInfo : IEffectInfo
    {
        public EffectInfo(IObject obj)
        {
            id = obj.GetInt("id");
            this.typeString = obj.GetString("code");
            EffectTypes t;
            // The raw code stays in typeString even when the lookup fails and type becomes
            // Undefined, so the logged error can show it.
            type = EnumUtils.TryGetValueByLowerCaseString(this.typeString, out t)? t : EffectTypes.Undefined;
            title = obj.GetString("title");

            if (type == EffectTypes.Undefined)
            {
                Log.Error("Undefined effect info: '{0}' with description '{1}'", typeString, title);
            }
        }

        public int id { get; private set; }
        public EffectTypes type { get; private set; }
        public string typeString { get; private set; }
        public string code { get; private set; }
        public string title { get; private set; }
    }
}
