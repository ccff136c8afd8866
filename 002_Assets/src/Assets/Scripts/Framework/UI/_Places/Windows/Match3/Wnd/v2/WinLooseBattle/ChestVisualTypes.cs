/*
 * Chest visual grades, with None at 0 as the default value.
 */
namespace UI.Windows.Match3.Wnd.WinLooseBattle
{
    public enum ChestVisualTypes
    {
        None,
        Common,
        Unusual,
        Rare,
        Epic,
        Legendary,
        TopLegendary
    }
}
