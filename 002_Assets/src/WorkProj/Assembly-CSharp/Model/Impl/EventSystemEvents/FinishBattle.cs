/*
 * Shows the result of a finished battle. ShowBattleResult stores the caller's callback, builds a
 * WinLooseBattleInfo from the event parameters and the catalog, closes the AreYouHere window and
 * shows the result window. When that window's button is pressed, OnGetPressed sends
 * "battle.finish", queues the chest slot animation and runs the stored callback. ShowBattleResult
 * must therefore run before OnGetPressed.
 */
using System;
using System.Linq;
using NorleTia;
using NorleTia.WinSystem;
using Model.Chest;
using Model.Events;
using UI.Chest;
using UI.Windows.Match3;
using UI.Windows.Match3.Wnd.WinLooseBattle;



namespace Model.Impl.EventSystemEvents
{
    public class FinishBattle : Event, IFinishBattleEvent
    {
        private readonly IGameModel _gameModel;
        private Action _onWindowClosed;

        public FinishBattle(IEvent evt, IGameModel gameModel) : base(evt)
        {
            _gameModel = gameModel;
        }

        /// <summary>
        /// Fills in the arena fields, with Cups stored relative to the current arena's threshold.
        /// The current arena must exist in the catalog. A next arena id of 0 marks the last arena,
        /// and any other unknown id throws.
        /// </summary>
        private static void FillArenaInfo(WinLooseBattleInfo info, IObject parameters,
            ICatalog catalog)
        {
            int currentArenaId = parameters.GetInt("currentArena", 0);
            IArena currentArena = catalog.arenas.FirstOrDefault(x => x.id == currentArenaId);
            int nextArenaId = parameters.GetInt("nextArena", 0);
            IArena nextArena = catalog.arenas.FirstOrDefault(x => x.id == nextArenaId);
            
            if (currentArena == null)
            {
                Log.Trace("ArenaId: {0}", currentArenaId);
                throw new InvalidOperationException("Current arena not exists in catalogue");
            }
            if (nextArena == null && nextArenaId != 0)
            {
                Log.Trace("ArenaId: {0}", nextArenaId);
                throw new InvalidOperationException("Next arena not exists in catalogue");                
            }

            info.cupsCurrentArena = currentArena.cups;
            // With 1250 total cups and a current arena threshold of 1000, Cups becomes 250.
            info.Cups = parameters.GetInt("cups", 0) - currentArena.cups;
            // For the last arena, both names are the current arena's title and the bar is full.
            if (nextArena == null)
            {
                info.NextArenaName = currentArena.title;
                info.CurrentArenaName = currentArena.title;
                info.CupsNeededToNextArena = currentArena.cups;
                info.CupsProgressBar = 1f;
                info.IsLastArena = true;
                return;
            }
            info.NextArenaName = nextArena.title;
            info.CurrentArenaName = currentArena.title;
            info.CupsNeededToNextArena = nextArena.cups;

            // The bar runs from min(Cups, 0) to max(Cups, gap between the two arenas). With Cups
            // 250 and thresholds of 1000 and 1500, the bar is 250/500 = 0.5. With Cups -100 the
            // range is -100 to 500 and the bar is 0. With Cups 700 the range is 0 to 700 and the
            // bar is 1.
            int min = Math.Min(info.Cups, 0);
            int max = Math.Max(info.Cups, nextArena.cups - currentArena.cups);
            int progress = info.Cups - min;
            info.CupsProgressBar = (float) progress / (max - min);
        }

        public void ShowBattleResult(Action onWindowClosed)
        {
            _onWindowClosed = onWindowClosed;
            WinLooseBattleInfo info = BuildWindowInfo();
            Singleton<WinManager>.instance.CloseWindow((M3WindowType)EWindowType.AreYouHere);
            WndWinLooseBattle.Show(info, OnGetPressed);
        }

        private WinLooseBattleInfo BuildWindowInfo()
        {
            var parameters = this.parameters;
            // A slot of 0 means no chest slot was available. In that case the chest is not looked
            // up, the visual stays None and the title stays null.
            var chestSlot = parameters.GetInt("slot", 0);
            bool isNoChestSlots = chestSlot == 0;
            var chestVisualType = ChestVisualTypes.None;
            string chestTitle = null;
            if (!isNoChestSlots)
            {
                var chestProtoId = parameters.GetInt("chestId", 0);
                IChestPrototype chestPrototype =
                    _gameModel.catalog.chestPrototypes.First(x => x.id == chestProtoId);
                chestVisualType = chestPrototype.chestVisual;
                chestTitle = chestPrototype.title;
            }
            var info = new WinLooseBattleInfo
            {
                IsVictory = parameters.GetString("resultBattle") == "win",
                CupsEarned = parameters.GetInt("cupsEarned", 0),
                ChestVisualType = chestVisualType,
                IsChestSlotsNotAvailable = isNoChestSlots,
                ExpEarned = parameters.GetInt("expEarned", 0),
                chestTitle = chestTitle,
            };
            FillArenaInfo(info, parameters, _gameModel.catalog);
            return info;
        }

        private void OnGetPressed()
        {
            var msg = new MessageWithId<int>(id);
            _gameModel.communicator.Send("battle.finish", msg);

            // The slot is read again from parameters and passed on even when it is 0.
            int chestSlotIndex = parameters.GetInt("slot", 0);
            LobbyChestController.QueueAnimateChest(chestSlotIndex);
            _onWindowClosed.Fire();
        }
    }
}
