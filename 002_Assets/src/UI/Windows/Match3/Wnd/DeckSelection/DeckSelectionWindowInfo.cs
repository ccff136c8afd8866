/*
 * Descriptor for the deck selection window. It wraps the user's deck info, exposes its decks, and
 * records whether the window was opened from collections, which switches deck taps to editing.
 * SetDeckAsCurrent passes the chosen id straight to the deck info. The window is not urgent and is
 * single.
 */
namespace UI.Windows.Match3.Wnd.DeckSelection
{
    using User;

    public class DeckSelectionWindowInfo : NorleTia.WinSystem.BaseWindowInfo
    {
        private readonly bool _fromCollectionsModeOn;

        public readonly UserDeckInfo deckInfo;
        public override NorleTia.WinSystem.WindowType windowType => (M3WindowType)EWindowType.DeckSelection;
        public override bool isUrgent => false;
        protected override bool isSingle => true;

        public DeckSelectionWindowInfo(UserDeckInfo deckInfo, bool fromCollectionsModeOn = false)
        {
            this.deckInfo = deckInfo;
            _fromCollectionsModeOn = fromCollectionsModeOn;
        }

        public IUserDeck[] userDecks => deckInfo.userDecks;

        public bool openedFromCollections => _fromCollectionsModeOn;

        public void SetDeckAsCurrent(int deckId)
        {
            deckInfo.SetDeckIsCurrent(deckId);
        }
    }
}
