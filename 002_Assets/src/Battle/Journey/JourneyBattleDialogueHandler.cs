/*
 * Plays a scripted dialogue at most once per handler instance. It starts on the initial state or a
 * turn start in round 1 or 2, when the current player is the local user, and looks up the battle
 * dialogue for the profile's journey step. The dialogue runs as a chain of commands, one at a
 * time, each started when the previous one completes. The chain activates a click blocker, shows
 * each dialogue action, then resets the dialogue and hides the blocker.
 */
using System.Collections.Generic;
using System.Linq;
using Main;
using M3.Animations;
using Model;
using Model.Journey;
using Model.Impl.Journey;
using UI.Journey;
using UI.Journey.Commands;
using UnityEngine;

namespace Battle.Journey
{
    public class JourneyBattleDialogueHandler : BattleHandler
    {
        [SerializeField] protected JourneyDialogue _dialogue;
        [SerializeField] protected GameObject      _clickBlocker;

        /// <summary>
        /// Rounds in which a dialogue may start.
        /// </summary>
        private readonly HashSet<int> _dialogueRounds = new HashSet<int> { 1, 2 };

        private IJourneyCollection   _journeyCollection;
        private BaseJourneyCommand[] _commands;
        private IJourneyStep         _currentStep;
        private int                  _currentCommandId;
        private IGameModel           _model;
        private bool                 _wasShown;

        private void OnEnable()
        {
            _model             = Game.GetModel();
            _journeyCollection = _model.catalog.journeyCollection;
        }

        public override void OnInitialState(IBattleState battleState, ICompositeOfAnimations animations)
        {
            ComposeDialogueScenario(battleState.round, battleState.currentPlayer);
        }

        public override void OnTurnStart(ITurnInfo turnInfo, ICompositeOfAnimations animations)
        {
            ComposeDialogueScenario(turnInfo.round, turnInfo.userId);
        }

        private void ComposeDialogueScenario(int round, long currentUserId)
        {
            // Once a chain is built, _commands stays non-null, so a running or finished scenario
            // is never built again. ClearAll, the last command, also sets _wasShown.
            if (_wasShown || _commands != null)
            {
                return;
            }

            if (_dialogueRounds.Contains(round) && currentUserId == _model.userInfo.userId)
            {
                _currentStep = _journeyCollection.GetBattleDialogueByStepId(_model.profileController.profile.journeyStepId);
                if (_currentStep != null)
                {
                    _dialogue.Init(GetDialogueCharacters(_currentStep), _model.catalog);
                    // Two extra slots wrap the actions. Example: 3 actions give 5 commands; 0
                    // activates the blocker, 1 to 3 show dialogue and 4 runs ClearAll.
                    _commands    = new BaseJourneyCommand[_currentStep.actionsList.Count + 2];
                    _commands[0] = new BasicJourneyCommand(ActivateScenarioObjects);
                    for (int i = 0; i < _currentStep.actionsList.Count; i++)
                    {
                        _commands[i + 1] = new ShowJourneyBattleDialogueCommand(_dialogue, (JourneyBattleDialogueAction)_currentStep.actionsList[i]);
                    }

                    _commands[_commands.Length - 1] = new BasicJourneyCommand(ClearAll);
                    Play();
                }
            }
        }

        /// <summary>
        /// Subscribes before Execute, so a command that completes inside Execute still advances the
        /// chain.
        /// </summary>
        private void Play()
        {
            if (_commands != null)
            {
                _commands[_currentCommandId].OnComplete += OnCommandComplete;
                _commands[_currentCommandId].Execute();
            }
        }

        /// <summary>
        /// Detaches from the finished command and starts the next one. After the last command
        /// _currentCommandId equals the array length and nothing more runs.
        /// </summary>
        private void OnCommandComplete()
        {
            if (_commands != null && _commands[_currentCommandId] != null)
            {
                _commands[_currentCommandId].OnComplete -= OnCommandComplete;
                _currentCommandId++;
                if (_currentCommandId < _commands.Length)
                {
                    Play();
                }
            }
        }

        /// <summary>
        /// Collects the distinct character names of BattleDialogue actions in first-seen order. The
        /// set answers membership and the list keeps the order.
        /// </summary>
        private List<string> GetDialogueCharacters(IJourneyStep step)
        {
            HashSet<string> charactersHash = new HashSet<string>();
            List<string>    characters     = new List<string>();
            foreach (var action in step.actionsList)
            {
                if (action.type == JourneyActionType.BattleDialogue && !charactersHash.Contains(((JourneyBattleDialogueAction)action).characterName))
                {
                    var gameAction = (JourneyBattleDialogueAction)action;
                    charactersHash.Add(gameAction.characterName);
                    characters.Add(gameAction.characterName);
                }
            }

            return characters;
        }

        private void ActivateScenarioObjects()
        {
            _clickBlocker.SetActive(true);
        }

        private void ClearAll()
        {
            _wasShown = true;
            _dialogue.Reset();
            _clickBlocker.SetActive(false);
        }
    }
}
