/*
 * Result of a finished PVE battle, built from server event parameters. ShowBattleResult closes the
 * idle prompt and opens the result window. Pressing its button reports the finish to the server,
 * queues the chest animation for the given slot and runs the caller's callback.
 */
using System;
using System.Linq;
using Model.Impl.PVE;
using NorleTia.WinSystem;
using Model;
using Model.Chest;
using Model.Events;
using Model.Impl.EventSystemEvents;
using Tutorial.Deck;
using UI.Chest;
using UI.Windows.Match3;
using UI.Windows.Match3.Wnd.WinLooseBattle;
using UI.Windows.Match3.Wnd.WinLoosePVEBattle;
using UnityEngine.SceneManagement;

namespace Model.Impl.EventSystemEvents
{
	public class FinishBattlePve : Event, IFinishBattleEvent
	{
        /// <summary>
        /// Default for the optional chestId and slot parameters when the event omits them.
        /// </summary>
        private const int UNKNOWN = -1;
        private readonly IGameModel _gameModel;
        private Action _onWindowClosed;
        private readonly int _chestId;
        private readonly int _slot;

		public FinishBattlePve(IEvent evt, IGameModel gameModel) : base(evt)
		{
			_gameModel = gameModel;
            _chestId = parameters.GetInt("chestId", UNKNOWN);
            _slot = parameters.GetInt("slot", UNKNOWN);
		}

        public void ShowBattleResult(Action onComplete)
        {
            _onWindowClosed = onComplete;
            WinLoosePVEBattleInfo info = BuildWinLoosePVEBattleInfo();
            WinManager.instance.CloseWindow((M3WindowType)EWindowType.AreYouHere);
            WndWinLoosePVEBattle.Show(info, OnGetPressed);
        }

        /// <summary>
        /// Missing chestId falls back to the PVE state's prize chest. Arena comes from the profile
        /// unless a chest is known, then from the chest, or 0 for a PveFirst chest. For three
        /// opponents with two defeated, Stars is 2.
        /// </summary>
        public WinLoosePVEBattleInfo BuildWinLoosePVEBattleInfo()
        {
            var opponents = parameters.GetArray("opponents").ParseAsArray(x => new PVEOpponent(x));
            bool result = parameters.GetString("resultBattle") == "win";
            long currentOpponentId = parameters.GetInt64("currentOpponent");
            // First throws InvalidOperationException if no opponent carries the currentOpponent
            // id.
            PVEOpponent curOpponent = opponents.First(x => x.id == currentOpponentId);

            IPVEState pveState = _gameModel.pveSystem.state;
            int chestId = _chestId;
            if (chestId == UNKNOWN && pveState != null)
                chestId = pveState.prizeChestId;

            bool isBattleApplicants = false;
            if (pveState != null)
                isBattleApplicants = !pveState.canChangeOpponent;

            int arenaId = _gameModel.profileController.profile.arenaId;
            var chestRarity = ChestVisualTypes.None;
            if (chestId > 0)
            {
                IChestPrototype chest = _gameModel.catalog.GetChestById(chestId);
                chestRarity = chest.chestVisual;
                arenaId = chest.arenaId;
                if (chest.type == ChestType.PveFirst)
                    arenaId = 0;

            }

            var info = new WinLoosePVEBattleInfo
            {
                IsVictory = result,
                OpponentAvatar = curOpponent.avatar,
                ArenaId = arenaId,
                Stars = opponents.Count(x => x.isDefeated),
                ChestRarity = chestRarity,
                IsBattleApplicants = isBattleApplicants
            };
            return info;
        }

        /// <summary>
        /// Sends the finish with this event's id, animates the chest only when a slot was supplied,
        /// then fires the stored callback and notifies the deck tutorial.
        /// </summary>
        private void OnGetPressed ()
        {
            
            _gameModel.communicator.Send ("battle.finishPve", new { id });
            if(_slot!=UNKNOWN)
                LobbyChestController.QueueAnimateChest(_slot);
            _onWindowClosed.Fire();
            DeckSelectTutorial.OnPVEBattleFinished();

        }
    }
}
