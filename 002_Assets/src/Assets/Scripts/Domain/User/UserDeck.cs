/*
 * Holds one deck: id, title, faction, hero, an int array of units and an isCorrect flag. A deck is
 * built either empty through the two-argument constructor or from objects through GetDecks, which
 * hands Parse to ParseAsArray over the "list" array. Only title can be changed after construction.
 */
using NorleTia;

namespace User
{
    public class UserDeck : IUserDeck
    {
        public const int NEW_DECK_ID = -1;

        /// <summary>
        /// Starts a deck with NEW_DECK_ID, hero 0, an empty units array and isCorrect false.
        /// </summary>
        public UserDeck(string title, int factionId)
            : this(NEW_DECK_ID, title, factionId, 0, new int[0], false)
        {
        }

        public UserDeck(int id, string title, int factionId, int heroId, int[] units, bool isCorrect)
        {
            this.id = id;
            this.title = title;
            this.factionId = factionId;
            this.heroId = heroId;
            // The array is stored as given, so the caller and the deck share the same instance.
            this.units = units;
            this.isCorrect = isCorrect;
        }

        public int id { get; private set; }
        public string title { get; set; }
        public int factionId { get; private set; }
        public int heroId { get; private set; }
        public int[] units { get; private set; }
        public bool isCorrect { get; private set; }

        public static IUserDeck[] GetDecks(ObjectOrArray obj)
        {
            return obj.GetArray("list").ParseAsArray(Parse);
        }

        private static IUserDeck Parse(IObject obj)
        {
            // isCorrect is the only field read with a second argument, false.
            return new UserDeck(
                obj.GetInt("id"),
                obj.GetString("title"),
                obj.GetInt("factionId"),
                obj.GetInt("heroId"),
                obj.GetIntArray("units"),
                obj.GetBoolean("isCorrect", false));
        }
    }
}
