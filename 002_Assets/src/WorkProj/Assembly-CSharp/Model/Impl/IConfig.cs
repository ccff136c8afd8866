/*
 * Game config: deck, chest and battle sections plus an int array of starting epic units.
 */
using Model.Config;

namespace Model
{
    public interface IConfig
    {
        IDeckConfig deck { get; }
        IChestsConfig chest { get; }
        IBattleConfig battle { get; }
        int[] startEpicUnits { get; }
    }
}
