/*
 * Hosts the journey screen. After game initialization it loads the profile's current journey step
 * into the scenario player, plays it and draws the map. A profile update with a new step id
 * rebuilds both and plays the new scenario, and step id 0 opens the journey-finished window
 * instead. Player events either complete the step through the journey controller or start a battle
 * through BattleRequestor.
 */
using System.Collections;
using System.Collections.Generic;
using Components.StartBattle;
using UI.Windows.Match3;
using UnityEngine;
using NorleTia.WinSystem;
using JetBrains.Annotations;
using Model;
using Model.Events;
using Model.Journey;
using Model.Profile;
using Main;
using Model.Impl.Journey;

namespace UI.Journey
{
	public class JourneyScene : MonoBehaviour
	{
		/// <summary>
		/// Stage orderIds whose map button starts a battle directly and whose scenario autoplays.
		/// </summary>
		public static readonly HashSet<int> TUTORIAL_STAGES = new HashSet<int> { 1, 2 };

		[SerializeField] protected JourneyMap _map;
		[SerializeField] protected JourneyScenarioPlayer _scenarioPlayer;

		private BattleRequestor _battleRequestor;
		private IJourneyController _controller;
		private IGameModel _model;
		private int _currentStepId;
		private IUserProfileController _profileController;
		private int _currentStageId;

		[UsedImplicitly]
		private IEnumerator Start()
		{
			yield return Game.WaitForInitialization();
			_model = Game.GetModel();
			_profileController = _model.profileController;
			_scenarioPlayer.Init(_model);
			_controller = _model.journeyController;
			_battleRequestor = new BattleRequestor(_model);

			_currentStepId = _profileController.profile.journeyStepId;

			_profileController.profile.OnUserProfileUpdate += OnUserProfileUpdate;

			UpdateData();
			OnInitComplete();
			
			// Runs after the scenario has started, so prepare mode follows whether the player is
			// now waiting on a dialogue command.
			UpdateMap(_scenarioPlayer.isDialogueCommand);
		}

		private void MapStartButtonPressed()
		{
			// Other stages redraw the map in prepare mode, then play the dialogue that
			// PlayJourneyScenario held back.
			if (TUTORIAL_STAGES.Contains(_currentStageId))
			{
				StartBattle();
			}
			else
			{
				UpdateMap(true);
				_scenarioPlayer.PlayJourneyDialogue();
			}
		}

		private void StartBattle()
		{
			_battleRequestor.MakeRequest();
		}

		private void OnUserProfileUpdate(IUserProfile userProfile)
		{
			if (_currentStepId != userProfile.journeyStepId)
			{
				// Step id 0 opens the finished window and leaves _currentStepId unchanged.
				if (userProfile.journeyStepId == 0)
				{
					WinManager.instance.ShowWindow(new JourneyFinishedWindowInfo());
				}
				else
				{
					 _currentStepId = userProfile.journeyStepId;
					// Order matters: the player is reset and unsubscribed before UpdateData
					// subscribes again and loads the new step, and only then does the scenario
					// play.
					_scenarioPlayer.SetDefaultState();
					ClearScenarioPlayerSubscriptions();
					UpdateMap(_scenarioPlayer.isDialogueCommand);
					UpdateData();
					_scenarioPlayer.PlayJourneyScenario();
				}
			}
		}

		private void UpdateData()
		{
			var step = _model.catalog.journeyCollection.GetJourneyStep(_currentStepId);
			// Each += adds the handler again, so clearing first keeps a single subscription per
			// handler.
			ClearScenarioPlayerSubscriptions();
			_scenarioPlayer.SetDefaultState();
			_scenarioPlayer.OnBattleRequested += StartBattle;
			_scenarioPlayer.OnBattleFinished += OnBattleFinished;
			_scenarioPlayer.OnScenarioPlayed += OnScenarioPlayedHandler;
			_scenarioPlayer.SetData(step);
			_currentStageId = step.orderId;
		}
		
		private void OnScenarioPlayedHandler()
		{
			ClearScenarioPlayerSubscriptions();
			// Only steps that complete by player interaction are completed here.
			if (_controller.currentStep != null && _controller.currentStep.completionType == JourneyActionCompletionType.PlayerInteraction)
			{
				_controller.CompleteCurrentStep();
			}
			UpdateMap(_scenarioPlayer.isDialogueCommand);
		}

		private void OnBattleFinished(int eventId)
		{
			ClearScenarioPlayerSubscriptions();
			_controller.CompleteCurrentStep(eventId);
		}

		private void OnInitComplete()
		{
			CrossfadeEffect.EndEffect(0.5f, null);
			_scenarioPlayer.PlayJourneyScenario();
		}

		private void UpdateMap(bool prepareMode = false)
		{
			var journeySteps = new List<IJourneyStep>(_model.catalog.journeyCollection.GetJourneySteps());
			var step = _model.catalog.journeyCollection.GetJourneyStep(_currentStepId);
			// Buttons are matched by the step's orderId, while characters are matched by its id.
			_map.SetData(journeySteps, step.orderId, MapStartButtonPressed, prepareMode);

			_map.SetCharactersData(step.id);
		}

		[UsedImplicitly]
		private void OnDestroy()
		{
			// Unity's overloaded bool is false for a destroyed component.
			if (_scenarioPlayer)
			{
				_scenarioPlayer.Reset();
			}
			ClearScenarioPlayerSubscriptions();
			// Null when the scene is destroyed before initialization has finished.
			if (_profileController != null)
			{
				_profileController.profile.OnUserProfileUpdate -= OnUserProfileUpdate;
			}
		}
		
		private void ClearScenarioPlayerSubscriptions()
		{
			if (!_scenarioPlayer)
			{
				return;
			}
			_scenarioPlayer.OnBattleRequested -= StartBattle;
			_scenarioPlayer.OnBattleFinished -= OnBattleFinished;
			_scenarioPlayer.OnScenarioPlayed -= OnScenarioPlayedHandler;
		}
	}
}
