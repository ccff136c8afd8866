/*
 * Carries the data for opening the deck edition window: the deck data, a new-deck flag, an
 * optional deck id to edit and the collections flag.
 */
using User;

namespace UI.Windows.Match3.Deck
{
    public class DeckEditionWindowInfo : NorleTia.WinSystem.BaseWindowInfo
    {
        public readonly UserDeckInfo userDeckInfo;
        /// <summary>
        /// A value of true opens the faction picker. Null or false falls back to looking up
        /// deckEditId.
        /// </summary>
        public readonly bool? isNewDeck;
        public readonly int? deckEditId;
        public readonly bool openedFromCollections;

        public DeckEditionWindowInfo(UserDeckInfo userDeckInfo, bool? isNewDeck, int? deckEditId = null, bool fromCollection = false)
        {
            this.isNewDeck = isNewDeck;
            this.deckEditId = deckEditId;
            this.userDeckInfo = userDeckInfo;
            this.openedFromCollections = fromCollection;
        }

        public override bool isUrgent
        {
            get { return false; }
        }

        /// <summary>
        /// The type goes through M3WindowType's implicit conversion, which returns a cached
        /// instance.
        /// </summary>
        public override NorleTia.WinSystem.WindowType windowType
        {
            get { return (M3WindowType)EWindowType.DeckEdition; }
        }

        protected override bool isSingle
        {
            get { return true; }
        }
    }
}
