/*
 * Deck settings; UserDeckInfo reads units for the deck total and the limits per rarity.
 */
namespace Model.Config
{
    public interface IDeckConfig
    {
	    IUnitsInDeck units { get; }
    }
}
