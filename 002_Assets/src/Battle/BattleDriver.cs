/*
 * Runs a battle on the client. It takes a battle context, subscribes to the context's events and
 * forwards each event to every BattleHandler in Handlers, in array order. Each event is dispatched
 * in one of two ways. Immediate dispatch calls all handlers at once, and they share one animation
 * composite. Pended dispatch stores each handler's call as an action in the AnimationPlayer and
 * gives that handler a composite of its own. The first state of a battle goes to OnInitialState
 * and later states go to OnBattleState.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NorleTia;
using NorleTia.Utils;
using Components;
using JetBrains.Annotations;
using M3.Animations;
using M3.Components;
using Main;
using Model;
using Model.Impl.BattleEventArgs.OpponentState;
using Model.Impl.BattleEventArgs.UserActivity;
using UnityEngine;

namespace Battle
{
    public class BattleDriver : MonoBehaviour
    {
        public AnimationPlayer   AnimationPlayer;
        public GameModelProvider GameModelProvider;
        /// <summary>
        /// Every dispatch walks this array from first to last, so earlier handlers are called
        /// before later ones. In pended dispatch their animations are also queued first.
        /// </summary>
        public BattleHandler[]   Handlers;

        /// <summary>
        /// Holds the running battle's context. It is non-null once StartBattle has run, and it is
        /// what makes a second StartBattle throw.
        /// </summary>
        private IBattleContext _battleRequest;
        /// <summary>
        /// Null until the current battle's first state arrives. OnBattleState uses it to tell the
        /// initial state from later updates.
        /// </summary>
        private IBattleState _lastBattleState;
        private IGameModel   _model;
        /// <summary>
        /// Set by the first state this driver handles, so the loaded breadcrumb is posted once per
        /// driver instance, not once per battle.
        /// </summary>
        private bool         _funnelItemSended;

        /// <summary>
        /// Handlers are reset and then given the request before any event can reach them. The
        /// subscription is made before QueryBattleState, so a state delivered through OnBattleState
        /// is already being listened for. Handlers receive _model, which is still null if this runs
        /// before Start has read it.
        /// </summary>
        public void StartBattle(IBattleContext request)
        {
            if (_battleRequest != null)
            {
                throw new InvalidOperationException("Battle already started.");
            }

            _lastBattleState = null;
            Handlers.ForEach(h => h.Reset());
            Handlers.ForEach(h => h.OnBattleRequest(_model, request));
            _battleRequest = request;
            SubscribeToBattleEvents(_battleRequest.events);
            if (request.state != null)
            {
                OnBattleState(request.state);
            }
            else
            {
                request.QueryBattleState();
            }
        }

        public void GiveUp()
        {
        }

        /// <summary>
        /// Inspector-button entry point. It creates and starts a request, then starts the battle
        /// with that request's context once the request is accepted.
        /// </summary>
        [InspectorButton]
        [UsedImplicitly]
        private void StartBattle()
        {
            IBattleRequest request = _model.CreateBattleRequest();
            request.StartRequest();
            request.RequestAccepted += (info) => { StartBattle(request.context); };
        }

        /// <summary>
        /// Waits for the model provider before reading the model. Acquires the background service
        /// that OnDestroy releases. Resumes the model's active battle request if there is one.
        /// </summary>
        [UsedImplicitly]
        private IEnumerator Start()
        {
            yield return GameModelProvider.WaitForInitialization();
            _model = GameModelProvider.GetModel();
            AppInBackgroundService.Acquire();
            if (_model.activeBattleRequest != null)
            {
                StartBattle(_model.activeBattleRequest.context);
            }
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            AppInBackgroundService.Release();
            if (_battleRequest != null)
            {
                UnsubscribeFromBattleEvents(_battleRequest.events);
            }
        }

        /// <summary>
        /// Each context event is mapped to its dispatch method. This list and the one in
        /// UnsubscribeFromBattleEvents must name the same pairs, or a method stays attached after
        /// OnDestroy.
        /// </summary>
        private void SubscribeToBattleEvents(IBattleEvents requestEvents)
        {
            requestEvents.OnDoAction += OnDoAction;
            requestEvents.OnUnitBoardAdd += OnUnitBoardAdd;
            requestEvents.OnSpellAppliedFromHand += OnSpellAppliedFromHand;
            requestEvents.OnSpellAppliedByHero += OnSpellAppliedByHero;
            requestEvents.OnUserUnitBoardMove += OnUserUnitMovePost;
            requestEvents.OnBattleFinish += OnBattleFinish;
            requestEvents.OnUserGiveUp += OnUserGiveUp;
            requestEvents.OnUserMatch3FinalTurn += OnMatch3FinalTurnFromServer;
            requestEvents.OnUserMatch3PartialTurn += OnMatch3PartialTurnFromServer;
            requestEvents.OnOpponentTurn += OnOpponentTurn;
            requestEvents.OnUserAction += OnUserAction;
            requestEvents.OnBattleActions += OnBattleActions;
            requestEvents.OnBattleState += OnBattleState;
            requestEvents.OnTurnFinish += OnTurnFinish;
            requestEvents.OnTimeIsUp += OnTimeIsUp;
            requestEvents.OnTurnStart += OnTurnStart;
            requestEvents.OnTimers += OnTimers;
        }

        private void UnsubscribeFromBattleEvents(IBattleEvents requestEvents)
        {
            requestEvents.OnDoAction -= OnDoAction;
            requestEvents.OnUnitBoardAdd -= OnUnitBoardAdd;
            requestEvents.OnUserUnitBoardMove -= OnUserUnitMovePost;
            requestEvents.OnSpellAppliedFromHand -= OnSpellAppliedFromHand;
            requestEvents.OnSpellAppliedByHero -= OnSpellAppliedByHero;
            requestEvents.OnBattleFinish -= OnBattleFinish;
            requestEvents.OnUserGiveUp -= OnUserGiveUp;
            requestEvents.OnUserMatch3FinalTurn -= OnMatch3FinalTurnFromServer;
            requestEvents.OnUserMatch3PartialTurn -= OnMatch3PartialTurnFromServer;
            requestEvents.OnOpponentTurn -= OnOpponentTurn;
            requestEvents.OnUserAction -= OnUserAction;
            requestEvents.OnBattleActions -= OnBattleActions;
            requestEvents.OnBattleState -= OnBattleState;
            requestEvents.OnTurnFinish -= OnTurnFinish;
            requestEvents.OnTimeIsUp -= OnTimeIsUp;
            requestEvents.OnTurnStart -= OnTurnStart;
            requestEvents.OnTimers -= OnTimers;
        }

        /// <summary>
        /// Appends one serial composite to the player, then adds a slot for each handler. The
        /// handler is not called here: its call is stored as an action in queryHandler. It is
        /// handed innerContext, the next child in the same slot, to append its animations to.
        /// Example: with handlers A and B the player gets [A call, A animations] followed by [B
        /// call, B animations].
        /// </summary>
        private void PendProcesHandlers(Action<BattleHandler, ICompositeOfAnimations> handleAction)
        {
            ICompositeOfAnimations compositeOfAnimations = AnimationPlayer.AppendSerial();
            foreach (BattleHandler handler in Handlers)
            {
                ICompositeOfAnimations outerCAnim   = compositeOfAnimations.AppendSerial();
                ICompositeOfAnimations queryHandler = outerCAnim.AppendSerial();
                ICompositeOfAnimations innerContext = outerCAnim.AppendSerial();
                queryHandler.AppendAction(() => handleAction(handler, innerContext));
            }
        }

        /// <summary>
        /// Calls every handler right now. All of them append to one composite that has itself been
        /// appended to the player.
        /// </summary>
        private void ProcesHandlersImmediate(Action<BattleHandler, ICompositeOfAnimations> handleAction)
        {
            ICompositeOfAnimations compositeOfAnimations = AnimationPlayer.AppendSerial();
            foreach (BattleHandler handler in Handlers)
            {
                handleAction(handler, compositeOfAnimations);
            }
        }

        /// <summary>
        /// The lambdas capture battleState, and _lastBattleState is only set after the check. So
        /// the queued calls get this state and the right hook, even when they are invoked later.
        /// </summary>
        private void OnBattleState(IBattleState battleState)
        {
            SendFunnelItem(battleState);
            if (_lastBattleState == null)
            {
                PendProcesHandlers((h, anim) => h.OnInitialState(battleState, anim));
            }
            else
            {
                PendProcesHandlers((h, anim) => h.OnBattleState(battleState, anim));
            }

            _lastBattleState = battleState;
            CrossfadeEffect.EndEffect(0.5f, null);
        }

        /// <summary>
        /// Posts the breadcrumb only for the first state. Tutorial battles post it plain; other
        /// game types post it with a success mark.
        /// </summary>
        private void SendFunnelItem(IBattleState battleState)
        {
            if (_funnelItemSended)
            {
                return;
            }

            _funnelItemSended = true;
            if (battleState.gameType == GameTypes.Tutorial)
            {
                Funnel.InitializationFunnel.PostBreadcrumb("battle.loaded", null);
            }
            else
            {
                Funnel.InitializationFunnel.PostBreadcrumbWithSuccessMark("battle.loaded", null);
            }
        }

        private void OnTimers(ITimerInfo obj)
        {
            ProcesHandlersImmediate((h, anim) => h.OnTimers(obj, anim));
        }

        private void OnTurnStart(ITurnInfo obj)
        {
            PendProcesHandlers((h, anim) => h.OnTurnStart(obj, anim));
        }

        private void OnTimeIsUp(ITimeIsUpInfo obj)
        {
            PendProcesHandlers((h, anim) => h.OnTimeIsUp(obj, anim));
        }

        private void OnTurnFinish(ITurnInfo obj)
        {
            PendProcesHandlers((h, anim) => h.OnTurnFinish(obj, anim));
        }

        private void OnBattleActions(IBattleActions battleActions)
        {
            PendProcesHandlers((h, anim) => h.OnBattleActions(battleActions, anim));
        }

        /// <summary>
        /// Two passes run for the same turn: the immediate hook for all handlers now, then the
        /// regular hook queued per handler. OnDoAction and OnOpponentTurn follow the same pattern.
        /// Partial turns, unit moves and timers get only the immediate pass.
        /// </summary>
        private void OnMatch3FinalTurnFromServer(IUserMatch3FinalTurn obj)
        {
            ProcesHandlersImmediate((h, anim) => h.OnUserMatch3FinalTurnImmediate(obj, anim));
            PendProcesHandlers((h, anim) => h.OnUserMatch3FinalTurn(obj, anim));
        }

        private void OnMatch3PartialTurnFromServer(IUserMatch3PatrialTurn obj)
        {
            ProcesHandlersImmediate((h, anim) => h.OnUserMatch3PartialTurn(obj, anim));
        }

        private void OnUserGiveUp(IUserGiveUp obj)
        {
            PendProcesHandlers((h, anim) => h.OnUserGiveUp(obj, anim));
        }

        private void OnBattleFinish(IBattleFinish obj)
        {
            PendProcesHandlers((h, anim) => h.OnBattleFinish(obj, anim));
        }

        private void OnDoAction(IDoAction obj)
        {
            ProcesHandlersImmediate((h, anim) => h.OnDoActionImmediate(obj, anim));
            PendProcesHandlers((h, anim) => h.OnDoAction(obj, anim));
        }

        private void OnUnitBoardAdd(IUnitBoardAdd obj)
        {
            PendProcesHandlers((h, anim) => h.OnUnitBoardAdd(obj, anim));
        }

        private void OnUserUnitMovePost(IMovingCardInfo info)
        {
            ProcesHandlersImmediate((h, anim) => h.OnUserUnitsMovePost(info, anim));
        }

        private void OnSpellAppliedFromHand(IAppliedSpellFromHandInfo obj)
        {
            PendProcesHandlers((h, anim) => h.OnSpellAppliedFromHand(obj, anim));
        }

        private void OnSpellAppliedByHero(IAppliedSpellInfo obj)
        {
            PendProcesHandlers((h, anim) => h.OnSpellAppliedByHero(obj, anim));
        }

        private void OnOpponentTurn(OpponentTurnState opponentTurnState)
        {
            ProcesHandlersImmediate((h, anim) => h.OnOpponentsTurnImmediate(opponentTurnState, anim));
            PendProcesHandlers((h, anim) => h.OnOpponentsTurn(opponentTurnState, anim));
        }

        private void OnUserAction(UserActionData actionData)
        {
            PendProcesHandlers((h, anim) => h.OnUserAction(actionData, anim));
        }
    }
}
