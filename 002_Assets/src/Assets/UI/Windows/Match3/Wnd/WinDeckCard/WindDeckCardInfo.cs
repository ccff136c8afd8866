/*
 * Serializable data for the deck card window: texts, unit, amount and color demands.
 */
using JetBrains.Annotations;
using Model;

namespace UI.Windows.Match3.Wnd.WinDeckCard
{
    [System.Serializable]
    public sealed class WinDeckCardInfo
    {
        public string title;
        public string description;
        public IUnitInfo unit;
        public int amount;
        public UnitColorDemand[] colorDemand;
    }
}
