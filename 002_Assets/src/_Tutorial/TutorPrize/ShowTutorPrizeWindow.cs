/*
 * Runs a tutorial step that offers the configured starting epic units for selection and holds the
 * tutorial until the player picks one and closes the confirmation message. The coroutine caches
 * the model and communicator, shows the window, then polls a flag that only the message box's
 * close callback sets.
 */
using System.Collections;
using NorleTia;
using Model;
using UI.Windows.Match3.Wnd.MessageBox;
using UI.Windows.Match3.Wnd.SelectFaction;

using Main;
using Model;

using UnityEngine;

namespace Tutorial.TutorPrize
{
	public class ShowTutorPrizeWindow : TutorialStep
	{
		protected override IEnumerator PlayCorotine(Tutorial.Base.ITutorialExecutionContext executionContext)
		{
			_model = Game.GetModel();
			_communicator = _model.communicator;

			yield return ShowTutorPrizeWindowAndWaitForItClose();
		}

		protected IEnumerator ShowTutorPrizeWindowAndWaitForItClose()
		{
			var epicUnits = _model.configuration.startEpicUnits;
			// With no epic units configured, the step logs an error and ends without showing
			// anything.
			if (epicUnits == null || epicUnits.Length == 0)
			{
				Log.Error("user.unit.epicChoice no unit to choose");
				yield break;
			}

			WndSelectFaction.Show(new WndSelectFactioninfo(_communicator, epicUnits, OnCardAdded));

			// Real time is used, so the 0.3-second polling still runs while Unity's timeScale is
			// zero.
			var wait = new WaitForSecondsRealtime(0.3f);
			do
				yield return wait;
			while (!_operationComplete);
		}

		private void OnCardAdded(int selectedUnitId)
		{
			var messageTemplate = (StringTemplate)Locale.GetText("ET_CARD_ADDED");
			var unitInfo = _model.catalog.GetUnitById(selectedUnitId);
			var message = Locale.GetText(messageTemplate.ToString(new { unitInfo.title }));

			// Completion waits for this message to close, not just for the unit to be chosen.
			WndMessageBox.ShowMessage(message, () => { _operationComplete = true; });
		}


		private bool _operationComplete;
		private ICommunicator _communicator;
		private IGameModel _model;
	}
}
