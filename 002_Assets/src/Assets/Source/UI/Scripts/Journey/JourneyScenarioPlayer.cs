/*
 * Turns one journey step into an ordered queue of commands and plays them one at a time, with each
 * command's OnComplete starting the next. Slot 0 turns on the click blocker, one slot follows for
 * each step action, and the last slot closes the dialogues and may request a battle. Init must run
 * before SetData, and SetDefaultState empties the queue between steps. Results leave through three
 * events: OnScenarioPlayed, OnBattleFinished and OnBattleRequested.
 */
using System;
using System.Collections.Generic;
using UI.Windows.Match3.Wnd.SelectFaction;
using UI.Journey.Commands;
using Model;
using Model.Events;
using Model.Impl.Journey;
using Model.Journey;
using Model.Profile;
using NorleTia;
using NorleTia.WinSystem;
using JetBrains.Annotations;
using UnityEngine;

namespace UI.Journey
{
	public class JourneyScenarioPlayer : MonoBehaviour
	{
		[SerializeField] protected JourneyDialogue _dialogue;
		[SerializeField] protected GameObject _clickBlocker;
		[SerializeField] protected JourneyFinalDialogue _finalDialogue;

		private BaseJourneyCommand[] _commands;
		private int _currentCommandId;
		private bool _autoSendCompletion;
		private IGameModel _model;
		private JourneyActionType _actionType;
		private IUserProfile _profile;
		private int _currentStageId;

		public event Action<int> OnBattleFinished;
		public event Action OnScenarioPlayed;
		public event Action OnBattleRequested;

		public bool isDialogueCommand
		{
			get
			{
				// True only when the command at the current index has exactly the type
				// ShowDialogueJourneyCommand; a subclass would not match.
				if (_commands != null && _currentCommandId < _commands.Length && _commands[_currentCommandId].GetType() == typeof(ShowDialogueJourneyCommand))
				{
					return true;
				}
				return false;
			}
		}

		public void Init(IGameModel model)
		{
			_model = model;
			_profile = model.profileController.profile;
		}

		public void SetDefaultState()
		{
			_clickBlocker.SetActive(false);
			_finalDialogue.Reset();
			_dialogue.Reset();
			_currentCommandId = 0;
			_commands = null;
		}

		public void SetData([NotNull] IJourneyStep step)
		{
			if (step == null)
			{
				throw new ArgumentNullException("step");
			}

			_currentStageId = step.orderId;

			InitViews(step);

			// Two extra slots: for example, 3 actions give 5 commands, with index 0 the blocker, 1
			// to 3 the actions and 4 the closer.
			_commands = new BaseJourneyCommand[step.actionsList.Count + 2];
			_commands[0] = new BasicJourneyCommand(ActivateScenarioObjects);

			// _autoSendCompletion and _actionType are overwritten for each action, so both end up
			// reflecting the last action in the list.
			for (var i = 0; i < step.actionsList.Count; i++)
			{
				switch (step.actionsList[i].type)
				{
					case JourneyActionType.Dialogue:
						_autoSendCompletion = true;
						_commands[i + 1] = new ShowDialogueJourneyCommand(_dialogue, (JourneyDialogueAction)step.actionsList[i]);
						break;
					case JourneyActionType.ChooseFaction:
						_autoSendCompletion = false;
						_commands[i + 1] = new BasicJourneyCommand(ShowFactionSelectWindow);
						break;
					case JourneyActionType.BattleFinish:
						_autoSendCompletion = false;
						var battleEvent = _model.eventManager.GetEvent<IJourneyBattleEvent>();
						if (battleEvent != null)
						{
							_commands[i + 1] = new BattleFinishCommand(battleEvent, (JourneyBattleFinishAction)step.actionsList[i], SendBattleComplete, SendBattleRequest, _model.catalog);
						}
						else
						{
							Log.Error("[JourneyScenarioPlayer] Battle finish event is not present");
						}
						break;
					case JourneyActionType.JourneyFinishReward:
						_autoSendCompletion = true;
						_commands[i + 1] = new ShowFinalRewardCommand();
						break;
					case JourneyActionType.FinalDialogue:
						_autoSendCompletion = true;
						_commands[i + 1] = new ShowDialogueJourneyCommand(_finalDialogue, (JourneyFinalDialogueAction)step.actionsList[i]);
						break;
				}
				_actionType = step.actionsList[i].type;
			}

			// Reads _actionType when it runs: a non-tutorial step that ends in a Dialogue requests
			// a battle before the views close.
			var lastCommand = new BasicJourneyCommand(() =>
			{
				if (_actionType == JourneyActionType.Dialogue && !JourneyScene.TUTORIAL_STAGES.Contains(_currentStageId))
				{
					RequestBattle();
				}
				CloseAll();
			});
			_commands[_commands.Length - 1] = lastCommand;
		}

		public void PlayJourneyScenario()
		{
			if (_commands != null)
			{
				// Non-tutorial steps that end in a Dialogue do not autoplay; they run through
				// PlayJourneyDialogue once the map button is pressed.
				if (_actionType == JourneyActionType.Dialogue && !JourneyScene.TUTORIAL_STAGES.Contains(_currentStageId))
				{
					return;
				}
				// Subscribing before Execute also catches a command that completes synchronously.
				_commands[_currentCommandId].OnComplete += OnCommandComplete;
				_commands[_currentCommandId].Execute();
			}
		}

		public void PlayJourneyDialogue()
		{
			// Same chaining as PlayJourneyScenario, but through OnJourneyDialogueCommandComplete
			// and only for the case PlayJourneyScenario skips.
			if (_commands != null && _actionType == JourneyActionType.Dialogue && !JourneyScene.TUTORIAL_STAGES.Contains(_currentStageId))
			{
				_commands[_currentCommandId].OnComplete += OnJourneyDialogueCommandComplete;
				_commands[_currentCommandId].Execute();
			}
		}

		public void Reset()
		{
			// Removes a StartHandler left pending by SendBattleRequest when no profile update
			// arrived.
			_profile.OnUserProfileUpdate -= StartHandler;
		}

		private void ShowFactionSelectWindow()
		{
			WinManager.instance.ShowWindow(new WndSelectFactioninfo(_model.communicator, _model.configuration.startEpicUnits));
		}

		private void OnCommandComplete()
		{
			// If the closing command has already reset the player through SetDefaultState,
			// _commands is null and the chain stops here.
			if (_commands != null && _commands[_currentCommandId] != null)
			{
				_commands[_currentCommandId].OnComplete -= OnCommandComplete;
				_currentCommandId++;

				if (_currentCommandId < _commands.Length)
				{
					PlayJourneyScenario();
				}
			}
		}

		private void OnJourneyDialogueCommandComplete()
		{
			if (_commands != null && _commands[_currentCommandId] != null)
			{
				_commands[_currentCommandId].OnComplete -= OnJourneyDialogueCommandComplete;
				_currentCommandId++;

				if (_currentCommandId < _commands.Length)
				{
					PlayJourneyDialogue();
				}
			}
		}

		private void InitViews(IJourneyStep step)
		{
			_dialogue.Init(GetDialogueCharacters(step), _model.catalog);
			_finalDialogue.Init(GetDialogueCharacters(step), _model.catalog);
		}

		private void ActivateScenarioObjects()
		{
			_clickBlocker.SetActive(true);
		}

		private List<string> GetDialogueCharacters(IJourneyStep step)
		{
			// The set drops repeats while the list keeps first-appearance order: names A, B, A
			// give [A, B].
			var filtered = new HashSet<string>();
			var hashList = new List<string>();
			foreach (var action in step.actionsList)
			{
				if (action.type == JourneyActionType.Dialogue || action.type == JourneyActionType.FinalDialogue)
				{
					if (!filtered.Contains(((JourneyBaseDialogueAction)action).characterName))
					{
						var castedDialogueAction = (JourneyBaseDialogueAction) action;
						filtered.Add(castedDialogueAction.characterName);
						hashList.Add(castedDialogueAction.characterName);
					}
				}
			}
			return hashList;
		}

		private void CloseAll()
		{
			_finalDialogue.HideAll();
			// When the regular dialogue is visible it is hidden and Close runs one second later
			// via Timer; otherwise Close runs at once.
			if (_dialogue.isShown)
			{
				_dialogue.HideAll();
				Timer.instance.AddDelayCall(Close, 1.0f);
			}
			else
			{
				Close();
			}
		}

		private void Close()
		{
			// True only when the last action was a dialogue, a final dialogue or a finish reward,
			// so battle and faction-choice steps don't fire OnScenarioPlayed here.
			if (_autoSendCompletion)
			{
				SendStepComplete();
			}
			SetDefaultState();
		}

		private void SendStepComplete()
		{
			OnScenarioPlayed.Fire();
		}

		private void SendBattleComplete(int eventId)
		{
			OnBattleFinished.Fire(eventId);
		}

		private void SendBattleRequest(int eventId)
		{
			// One-shot: StartHandler unsubscribes itself and requests the battle on the first
			// profile update after OnBattleFinished fires.
			_profile.OnUserProfileUpdate += StartHandler;
			SendBattleComplete(eventId);
		}

		private void StartHandler(IUserProfile userProfile)
		{
			_profile.OnUserProfileUpdate -= StartHandler;
			RequestBattle();
		}

		private void RequestBattle()
		{
			OnBattleRequested.Fire();
		}
	}
}
