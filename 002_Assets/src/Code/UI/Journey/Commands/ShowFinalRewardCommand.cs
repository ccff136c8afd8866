/*
 * Opens the legendary chest window for the final reward and completes when a window of type
 * OpenChest is closed.
 */
using NorleTia;
using NorleTia.WinSystem;
using UI.Windows.Match3.Wnd.OpenChest;

namespace UI.Journey.Commands
{
    public class ShowFinalRewardCommand : BaseJourneyCommand
    {
        public override void Execute()
        {
            // Subscribed before the window opens. Every closed window is reported to this handler,
            // so it filters by type.
            WinManager.instance.OnWindowClosed += WindowCloseHandler;
            OpenChestWindow.ShowChestWindowForNonCurrentDeck(Main.Game.GetModel(), 
                Windows.Match3.Wnd.WinLooseBattle.ChestVisualTypes.Legendary,
                () =>
            {
                Log.WarningWitoutStack("Chest content gathered!");
            }, true, string.Empty);
        }

        private void WindowCloseHandler(WindowType windowType)
        {
            if (((Windows.Match3.M3WindowType) windowType).type == Windows.Match3.EWindowType.OpenChest)
            {
                // Complete runs while the handler is still subscribed. It is removed right after,
                // so only the first OpenChest close completes the command.
                Complete();
                WinManager.instance.OnWindowClosed -= WindowCloseHandler;
            }
        }
    }
}
