/*
 * Deck unit counts: a total and one count per rarity, common to legendary.
 */
namespace Model.Config
{
    public interface IUnitsInDeck
    {
        int total { get; }
        int common { get; }
        int uncommon { get; }
        int rare { get; }
        int epic { get; }
        int legendary { get; }
    }
}
