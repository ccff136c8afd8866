/*
 * Holds a faction's id, title and code, read once from a server object in the constructor and
 * read-only afterward.
 */
using NorleTia;

namespace Model.Impl.Catalog
{
    public class Faction : IFaction
    {
        public Faction(IObject obj)
        {
            id = obj.GetInt("id");
            title = obj.GetString("title");
            code = obj.GetString("code");
        }

        public int id { get; private set; }
        public string title { get; private set; }
        public string code { get; private set; }
    }
}
