/*
 * Chest settings, of which only timeForOneHardMoney, an int, is declared.
 */
namespace Model.Config
{
    public interface IChestsConfig
    {
        int timeForOneHardMoney { get; }
    }
}
