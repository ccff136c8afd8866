/*
 * A mutable copy of a user deck for editing. The constructor turns the deck's flat list of card
 * ids into per-card counts, and GetCurrentDeck expands them back into a flat list with the same
 * id, title, faction and hero. _units keeps distinct ids in first-added order and _counts holds
 * their copies. SetCountOfCards is the one place both change, so they always hold the same ids.
 */
using System.Collections.Generic;
using System.Linq;

namespace User
{
    public class EditableDeck
    {
        private readonly List<int> _units = new List<int>();
        private readonly Dictionary<int, int> _counts = new Dictionary<int, int>();
        private readonly int _heroId;

        public EditableDeck(IUserDeck deck)
        {
            id = deck.id;
            title = deck.title;
            factionId = deck.factionId;
            _heroId = deck.heroId;
            foreach (var unitId in deck.units)
            {
                AddCardToDeck(unitId);
            }
        }

        public int id { get; private set; }
        public string title { get; private set; }
        public int factionId { get; private set; }

        /// <summary> Ids of the cards in the deck, each once. </summary>
        public int[] units
        {
            get { return _units.ToArray(); }
        }

        public int GetTotalCount()
        {
            return _counts.Values.Sum();
        }

        public int GetCardCount(int unitId)
        {
            int count;
            return _counts.TryGetValue(unitId, out count) ? count : 0;
        }

        public void SetCountOfCards(int unitId, int count)
        {
            // A count of zero or below removes the card, so no count is ever negative. Removing an
            // absent card asks for -1 and just removes nothing.
            if (count <= 0)
            {
                _counts.Remove(unitId);
                _units.Remove(unitId);
                return;
            }
            // A new id goes to the end of _units, while an existing one keeps its place.
            if (!_counts.ContainsKey(unitId))
            {
                _units.Add(unitId);
            }
            _counts[unitId] = count;
        }

        public void AddCardToDeck(int unitId)
        {
            SetCountOfCards(unitId, GetCardCount(unitId) + 1);
        }

        public void RemoveCardFromDeck(int unitId)
        {
            SetCountOfCards(unitId, GetCardCount(unitId) - 1);
        }

        public void SetIdToNewDeck(int id)
        {
            this.id = id;
        }

        /// <summary> The deck as the server keeps it: one id for each card. </summary>
        public IUserDeck GetCurrentDeck()
        {
            // For example, _units [7, 3] with counts 7→2 and 3→1 gives [7, 7, 3].
            var cards = _units.SelectMany(unitId => Enumerable.Repeat(unitId, _counts[unitId])).ToArray();
            return new UserDeck(id, title, factionId, _heroId, cards, false);
        }
    }
}
