/*
 * Describes the non-urgent, single-instance journey-finished window. When it closes, it queues the
 * lobby chest animation, shows a wait window and loads the next view.
 */
using System;
using System.Linq;
using Components.Loading;
using UI.Chest;
using UI.Windows;
using UI.Windows.Match3;
using UI.Windows.Match3.Wnd.Wait;
using NorleTia.WinSystem;
using Main;
using Model;
using Model.Chest;
using Model.Events;

namespace UI.Journey
{
	public class JourneyFinishedWindowInfo : BaseWindowInfo
	{
		public override WindowType windowType { get { return (M3WindowType) EWindowType.JourneyFinished; } }
		public override bool isUrgent { get { return false; } }

		protected override bool isSingle { get { return true; } }
	}

	public class JourneyFinishedWindow : Window
	{
		protected override EWindowType WindowType { get { return EWindowType.JourneyFinished; } }

		#region Handle window

		protected override void OnClose()
		{
			CheckAndPendAddChestAnimationOnLobbyInSlot(1);

			// closeWait is declared before it is assigned so the nested callback can capture it
			// and close the wait window once the view has loaded.
			Action closeWait = null;
			closeWait = WaitWindow.ShowWithCompleteHandler(() =>
			{
				ViewLoader.LoadNeededView(() => closeWait.Fire());
			});
			base.OnClose();
		}

		private static void CheckAndPendAddChestAnimationOnLobbyInSlot(int slotIndex)
		{
			var model = Game.GetModel();
			// Only an idle tutorial chest in the given slot triggers the animation; the close
			// handler checks slot 1.
			var isActive = model.eventManager.GetEvents<IChestInSlot>()
				.Any(x => x.state == ChestInSlotState.Idle && x.isTutorial && x.slotIndex == slotIndex);

			if (isActive)
			{
				LobbyChestController.QueueAnimateChest(slotIndex);
			}
		}

		#endregion
	}
}
