/*
 * Turns battle model events into scene updates: each override calls the base handler, then passes
 * the event to viewDriver or queues work on the given animation composite. Queued work runs after
 * the animations already in the composite. OnBattleRequest must run first, because later handlers
 * and user callbacks use the model and request context it stores. OnInitialState and OnBattleState
 * save the current battle state and also copy it into the request. User choices in the view come
 * back through the nested choose context and the Send callbacks, which check that a session exists
 * before calling the request.
 */
using System;
using System.Diagnostics;
using JetBrains.Annotations;
using M3;
using UnityEngine;
using M3.Animations;
using UI.Windows.Match3.Wnd.Wait;
using Model;
using Model.Events;
using Model.Impl;
using Model.Impl.BattleEventArgs.OpponentState;
using Model.Impl.BattleEventArgs.UserActivity;
using Model.Impl.EventSystemEvents;
using UI.Battle.CardAnimations;

namespace UI.Battle
{
    public class BattleModelEventsHandler : global::Battle.BattleHandler
    {
        /// <summary>
        /// Set from outside; almost every handler uses it without a null check.
        /// </summary>
        public BattleSceneDriver viewDriver;

        IGameModel _model;
        IBattleContext _request;
        IBattleState _battleState;
        bool _isOpponentMoveInternal = false;
        /// <summary>
        /// The action for which a turn timer was last started; it is compared in
        /// SendBeginTurnForTimer so a timer is not started again for the same action.
        /// </summary>
        BattleAction _lastTimerBattleAction = BattleAction.None;
        /// <summary>
        /// Measures the time since the last timer start; it is passed to StartTurnTimer and then
        /// replaced with a new stopwatch.
        /// </summary>
        Stopwatch _timeFromLastTimerAction = Stopwatch.StartNew();

        /// <summary>
        /// The setter tells the view only when the value actually changes, so setting it to false
        /// twice gives one stop notification.
        /// </summary>
        bool _isOpponentMoveInitialized
        {
            get { return _isOpponentMoveInternal; }
            set
            {
                if (_isOpponentMoveInternal != value) viewDriver.OnOpponentMoveStartStop(value);
                _isOpponentMoveInternal = value;
            }
        }

        /// <summary>
        /// Has an empty body, so nothing happens when it is called.
        /// </summary>
        public void OnUserTurnTimeElapsed()
        {
        }

        public override void OnBattleActions(IBattleActions abilities, ICompositeOfAnimations animations)
        {
            base.OnBattleActions(abilities, animations);
            PlayAbilitiesAnimations(abilities, animations);
        }

        public override void OnUnitBoardAdd(IUnitBoardAdd unitBoardAdd, ICompositeOfAnimations compositeOfAnimations)
        {
            base.OnUnitBoardAdd(unitBoardAdd, compositeOfAnimations);
            // Reads the opponent faction from the saved battle state, so OnInitialState or
            // OnBattleState must have run before this.
            viewDriver.OnUnitBoardAdd(unitBoardAdd, _battleState.opponent.hero.idFaction, compositeOfAnimations);
        }

        public override void OnSpellAppliedFromHand(IAppliedSpellFromHandInfo spell, ICompositeOfAnimations animations)
        {
            base.OnSpellAppliedFromHand(spell, animations);
            viewDriver.OnSpellApplied(spell, animations);
        }

        public override void OnSpellAppliedByHero(IAppliedSpellInfo spell, ICompositeOfAnimations animations)
        {
            base.OnSpellAppliedByHero(spell, animations);
            viewDriver.OnSpellAppliedByHero(spell, animations);
        }

        /// <summary>
        /// Saves the model and request context that the board, timer, finish and callback code use
        /// later.
        /// </summary>
        public override void OnBattleRequest(IGameModel model, IBattleContext request)
        {
            base.OnBattleRequest(model, request);
            _model = model;
            _request = request;
        }

#region Animation playback routines

        void PlayGiveUpAnimation(IUserGiveUp userGiveUp, ICompositeOfAnimations animations)
        {
            viewDriver.OnUserGiveUp(userGiveUp, animations);            
        }

        void PlayAbilitiesAnimations(IBattleActions battleActions, ICompositeOfAnimations animations)
        {
            viewDriver.OnAbilitiesApplyedByUnits(battleActions, animations);
        }

        void CleanupBoard()
        {
            viewDriver.CleanupBoard();
        }

        void ConstructOrUpdateBoardState(IBattleState battleState)
        {
            _battleState = battleState;
            viewDriver.ConstructOrUpdateBoardState(_model, battleState);
        }

        void OnUnitsMove(UnitMoveInfo[] unitMoveInfo, ICompositeOfAnimations animations)
        {
            viewDriver.OnUnitsMove(unitMoveInfo, SendUnitMove, animations);
        }

        public override void OnUserUnitsMovePost(IMovingCardInfo unitsMoveResult, ICompositeOfAnimations animations)
        {
            viewDriver.OnUnitMovePost(unitsMoveResult, animations);
        }

        void OnSwitchToPlayerMatch3(ICompositeOfAnimations animations)
        {
            // Passes the match-3 driver's ResumeUserInteractions to the view as a callback.
            viewDriver.OnSwitchToPlayerMatch3(animations, viewDriver.m3Driver.ResumeUserInteractions);
        }

        void OnUnitChoose(UnitsChooseActionData chooseData, ICompositeOfAnimations animations)
        {
            // A new context object is made for each choose step; it wraps this handler so the view
            // can send its choice back.
            viewDriver.OnUnitChoose(chooseData, new UnitChooseContect(this), animations);
        }

        /// <summary>
        /// Sends the view's choices to the handler's private Send methods. Cancel calls SkipAction
        /// directly, without the CheckBattleState guard.
        /// </summary>
        class UnitChooseContect : IUserCardChooseResult
        {
            readonly BattleModelEventsHandler _handler;

            public UnitChooseContect([NotNull] BattleModelEventsHandler handler)
            {
                if (handler == null) throw new ArgumentNullException("handler");
                _handler = handler;
            }

            public void Cancel()
            {
                _handler._request.SkipAction();
            }

            public void ChooseUnit(IUnit unit, Point position)
            {
                _handler.SendUnitChoose(unit, position);
            }

            public void ChooseSpell(int unitId, SpellInfo spellInfo)
            {
                _handler.SendSpellChoose(unitId, spellInfo);
            }

            public void ChooseHeroAbilitySpell(int? targetId)
            {
                _handler.SendHeroAbilityChoose(targetId);
            }

            public void CardView(int cardId)
            {
                _handler.SendUserCardView(cardId);
            }
        }

#endregion

        /// <summary>
        /// Sets _request.state right away, so _request must already be set by OnBattleRequest.
        /// </summary>
        public override void OnInitialState(IBattleState battle,
                                            ICompositeOfAnimations animations)
        {
            base.OnInitialState(battle, animations);
            _battleState = battle;
            _request.state = _battleState;

            // Passes SendGiveUp to the view as the give-up callback.
            viewDriver.OnStartBattle(battle, SendGiveUp);
            ConstructOrUpdateBoardState(battle);
        }
        
        public override void OnBattleFinish(IBattleFinish finish, ICompositeOfAnimations animations)
        {
            base.OnBattleFinish(finish, animations);
            // Finish handling is queued, so it runs only after the earlier animations in the
            // composite have played.
            animations.AppendAction(ProcessBattleFinish);
        }

        public override void OnTurnStart(ITurnInfo turnInfo, ICompositeOfAnimations animations)
        {
            viewDriver.UpdateBattleTurnInfo(turnInfo);
            base.OnTurnStart(turnInfo, animations);
        }

        /// <summary>
        /// Without a finish event, it logs an error unless a journey battle event is present, then
        /// goes straight back to the main menu. With a finish event, the event shows the result and
        /// returns to the menu through the callback.
        /// </summary>
        void ProcessBattleFinish()
        {
            var finishBattleEvent = _model.eventManager.GetEvent<IFinishBattleEvent>();

            if (finishBattleEvent == null)
            {
                if (_model.eventManager.GetEvent<IJourneyBattleEvent>() == null)
                {
                    NorleTia.Log.Error("Finish battle event not present");
                }
                ClearRequestAndGoToMainMenu();
            }
            else
            {
                finishBattleEvent.ShowBattleResult(ClearRequestAndGoToMainMenu);
            }
        }

        /// <summary>
        /// Clears the battle request, shows the wait window and, in its complete handler, loads the
        /// needed view. When loading finishes it closes the wait window.
        /// </summary>
        private void ClearRequestAndGoToMainMenu()
        {
            _model.ClearBattleRequest();
            // Declared before it is assigned so the nested lambda can capture it; the lambda reads
            // the value only when the load callback runs.
            Action closeWait = null;
            closeWait = WaitWindow.ShowWithCompleteHandler(() =>
            {
                global::Components.Loading.ViewLoader.LoadNeededView(() =>
                {
                    closeWait.Fire();
                });
            });
        }
        
        public override void Reset()
        {
            base.Reset();

            // Until OnBattleRequest runs again, _request stays null, so any Send callback throws
            // from CheckBattleState.
            CleanupBoard();

            _model = null;
            _request = null;
            // Resetting this lets the first action of the next battle start a timer even if it is
            // the same action as the last one.
            _lastTimerBattleAction = BattleAction.None;
        }
        
        public override void OnUserGiveUp(IUserGiveUp userGiveUp,
                                          ICompositeOfAnimations animations)
        {
            base.OnUserGiveUp(userGiveUp, animations);
            PlayGiveUpAnimation(userGiveUp, animations);
        }

        public override void OnBattleState(IBattleState battleState,
                                           ICompositeOfAnimations animations)
        {
            base.OnBattleState(battleState, animations);

            _battleState = battleState;
            _request.state = _battleState;
            ConstructOrUpdateBoardState(battleState);
        }

        public override void OnDoAction(IDoAction doAction,
                                        ICompositeOfAnimations animations)
        {
            // This is queued before the case-specific steps, so the hero ability view updates
            // before input is paused or resumed.
            base.OnDoAction(doAction, animations);
            animations.AppendAction(() => {
                                        viewDriver.UpdateHeroAbility(_model);
                                    });

            var catalog = _model.catalog;

            // Each user-action case clears the opponent-move flag at once, not through the queue,
            // so the next opponent turn sets up the opponent view again. None only pauses input
            // and leaves the flag as it is; any other value throws.
            switch(doAction.action)
            {
                case BattleAction.UnitChoose:
                    animations.AppendAction(() => {
                                                viewDriver.m3Driver.PauseUserInteractions();
                                            });
                    OnUnitChoose(doAction.GetUnitsChooseActionData(catalog), animations);
                    _isOpponentMoveInitialized = false;
                    break;

                case BattleAction.Match3Move:
                    OnSwitchToPlayerMatch3(animations);
                    _isOpponentMoveInitialized = false;
                    break;
                
                case BattleAction.UnitMove:
                    animations.AppendAction(() => {
                                                viewDriver.m3Driver.PauseUserInteractions();
                                            });
                    OnUnitsMove(doAction.GetUnitMoveInfo(), animations);
                    _isOpponentMoveInitialized = false;
                    break;

                case BattleAction.None:
                    animations.AppendAction(() => {
                                                viewDriver.m3Driver.PauseUserInteractions();
                                            });
                    break;
                default:
                    throw new InvalidOperationException("Undefined action:" + doAction.action);
            }

            // The action is copied and the stopwatch is started now, so the queued call reports
            // how long this turn waited in the animation queue.
            var action = doAction.action;

            var timeInQueue = Stopwatch.StartNew();
            animations.AppendAction(() => {
                                        SendBeginTurnForTimer(action, timeInQueue);
                                    });
        }

        /// <summary>
        /// Does nothing when the action matches the last one timed. For example, UnitMove followed
        /// by UnitMove starts one timer; UnitMove followed by Match3Move starts a second one with
        /// UnitMove passed as the previous action.
        /// </summary>
        private void SendBeginTurnForTimer(BattleAction action, Stopwatch timeInQueue)
        {
            if (_lastTimerBattleAction == action) return;
            
            _request.StartTurnTimer(action, _lastTimerBattleAction, timeInQueue, _timeFromLastTimerAction);

            _timeFromLastTimerAction = Stopwatch.StartNew();
            _lastTimerBattleAction = action;
        }

        public override void OnTimeIsUp(ITimeIsUpInfo timeIsUpInfo, ICompositeOfAnimations animations)
        {
            viewDriver.OnTimeIsUp();
            base.OnTimeIsUp(timeIsUpInfo, animations);
        }

        public override void OnOpponentsTurn(OpponentTurnState opponentTurnState,
                                             ICompositeOfAnimations animations)
        {
            // Runs right away, not through the queue, so the opponent view is set up before the
            // queued state switch below.
            CheckOpponentMoveInit();
            animations.AppendAction(() =>
                                    {
                                        viewDriver.UpdateHeroAbility(_model);
                                    });
            switch(opponentTurnState.state)
            {
                case EBattleOpponentState.UnitChoose:
                {
                    // The cast throws InvalidCastException if stateParams is not
                    // OpponentUnitChooseParams. The faction comes from the saved battle state.
                    viewDriver.characterSelectOpponent.SetData((OpponentUnitChooseParams) opponentTurnState.stateParams, _battleState.opponent.hero.idFaction);
                    viewDriver.battleSceneState.SwitchToOpponentCardSelect(animations);
                }
                break;
                
                case EBattleOpponentState.UnitMove:
                {
                    viewDriver.battleSceneState.SwitchToOpponentMoveUnits(animations);
                }
                break;

                case EBattleOpponentState.Match3:
                {
                    viewDriver.battleSceneState.SwitchToOpponentM3(animations);
                }
                break;
                
                // Only logs; enum values not listed here fall through and do nothing.
                case EBattleOpponentState.Undefined:
                {
                    NorleTia.Log.Error("Unknown BattleOpponentState");
                }
                break;
            }
        }

        /// <summary>
        /// Only UnitView is handled; if its params are not UnitViewActionParams the event is
        /// ignored.
        /// </summary>
        public override void OnUserAction(UserActionData actionData, ICompositeOfAnimations animations)
        {
            switch(actionData.action)
            {
                case UserAction.UnitView:
                {
                    var unitViewData = actionData.actionParams as UnitViewActionParams;
                    if (unitViewData != null)
                    {
                        viewDriver.characterSelectOpponent.SetSelection(unitViewData.index);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Sets up the opponent view once at the start of a run of opponent turns. The flag setter
        /// then reports the start to the view.
        /// </summary>
        private void CheckOpponentMoveInit()
        {
            if (!_isOpponentMoveInitialized)
            {
                viewDriver.InitOpponentMove();
                _isOpponentMoveInitialized = true;
            }
        }

#region Callbacks

        void SendUnitChoose(IUnit unit, Point position)
        {
            CheckBattleState("SendUnitChoose");

            // A null unit is sent as a skip, not as a choice.
            if (unit == null) _request.SkipAction();
            else _request.UnitChoose(unit, position);
        }

        void SendSpellChoose(int unitId, SpellInfo spellInfo)
        {
            CheckBattleState("SendSpellChoose");
            _request.SpellChoose(unitId, spellInfo);
        }

        void SendHeroAbilityChoose(int? targetId)
        {
            CheckBattleState("SendHeroAbilityChoose");
            _request.HeroAbilityChoose(targetId);
        }

        void SendGiveUp()
        {
            CheckBattleState("SendGiveUp");
            _request.UserGiveUp();
        }

        void SendUnitMove(UnitMoveResult[] moveInfo)
        {
            CheckBattleState("SendUnitMove");
            // A null move result from the view means the user skipped moving, so SkipAction is
            // sent instead.
            if (moveInfo == null) _request.SkipAction();
            else _request.UnitMove(moveInfo);
        }

        void SendUserCardView(int cardId)
        {
            CheckBattleState("SendUnitSelection");
            _request.SendUserCardView(cardId);
        }

        /// <summary>
        /// Throws InvalidOperationException before OnBattleRequest or after Reset (no request), or
        /// before any battle state has been received.
        /// </summary>
        void CheckBattleState(string methodName)
        {
            if(_request == null)
                throw new InvalidOperationException($"Call {methodName} without battle session.");
            if(_battleState == null)
                throw new InvalidOperationException("Undefined battle state.");
        }

#endregion
    }
}
