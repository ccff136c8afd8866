/*
 * Read-only contracts for a user's unit collection, decks and excess-unit cost data. The unit
 * collection can be enumerated directly and also exposes its items and excess info as arrays
 * marked never null.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Model;

namespace User
{
    public interface IUserUnits: IEnumerable<IUserUnitItemInfo>
    {
        [NotNull] IExcessOfUnitsCost[] excessInfo { get; }
        [NotNull] IUserUnitItemInfo[] userUnits { get; }
    }

    public interface IUserUnitItemInfo
    {
        [NotNull] IUnitInfo unit { get; }
        int quantity { get; }
        bool isNew { get; }
    }

    /// <summary>
    /// A deck's title is the only settable member; every other value is read-only through this
    /// interface.
    /// </summary>
    public interface IUserDeck
    {
        int id { get; }
        string title { get; set; }
        int factionId { get; }
        int heroId { get; }
        int[] units { get; }
        bool isCorrect { get; }
    }

    /// <summary>
    /// Holds excess-cost entries for one faction, one entry per rarity.
    /// </summary>
    public interface IExcessOfUnitsCost
    {
        int factionId { get; }
        IExcessOfUnitsCostInFaction[] excessOfUnitsCost { get; }
    }

    public interface IExcessOfUnitsCostInFaction
    {
        int rarity { get; }
        int cardsCount { get; }
        int sellPriceInDust { get; }
    }
}
