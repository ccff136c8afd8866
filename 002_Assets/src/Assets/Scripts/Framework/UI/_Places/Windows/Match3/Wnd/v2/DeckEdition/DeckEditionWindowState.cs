/*
 * States of the deck editing window. Undefined comes first, so it is the default.
 */
namespace UI.Windows.Match3.Deck
{
    public enum DeckEditionWindowState
    {
        Undefined,
        EditDeck,
        SelectFraction
    }
}
