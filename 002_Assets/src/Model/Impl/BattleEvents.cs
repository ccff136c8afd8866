/*
 * Turns incoming JSON-RPC battle notifications into typed argument objects and raises them as C#
 * events. The constructor creates a JsonRpcNotificationsHandler, hands it to the base class, then
 * maps each "client.battle.*" method name to one private handler through wrapped.On. Each handler
 * parses the raw ObjectOrArray payload into one argument object and fires the matching event with
 * it. Some handlers also pass the catalog so the argument object can resolve dictionary ids.
 * Parsing runs before firing, so a malformed payload throws from the argument constructor and its
 * event is not raised for that notification.
 */
using System;
using NorleTia;
using JetBrains.Annotations;
using Model.Impl.BattleEventArgs;
using Networking;

namespace Model.Impl
{
    public sealed class BattleEvents : NotificationsHandlerWithPause<JsonRpcNotificationsHandler>, IBattleEvents
    {
        /// <summary>
        /// Shared by every handler whose argument type resolves ids (unit board add, both spell
        /// kinds, battle state); set once in the constructor and never replaced.
        /// </summary>
        private readonly ICatalog _catalog;

        public BattleEvents([NotNull] ICatalog catalog) :
            base(new JsonRpcNotificationsHandler())
        {
            // Checked before any handler is registered, so no handler can run with a null catalog.
            if (catalog == null)
                throw new ArgumentNullException("catalog");

            _catalog = catalog;

            // Each notification name must match the server's method name exactly; names not
            // registered here get no handler from this class.
            wrapped.On("client.battle.battleFinish", OnBattleFinishFire);
            wrapped.On("client.battle.doAction", OnDoActionFire);
            wrapped.On("client.battle.userGiveup", OnUserGiveupFire);
            // "userMatch3Turn" goes to the final-turn handler and "userMatch3Partial" to the
            // partial one; the two argument types differ, so swapping them breaks subscribers.
            wrapped.On("client.battle.userMatch3Turn", OnUserMatch3FinalTurnFire);
            wrapped.On("client.battle.userMatch3Partial", OnUserMatch3PartialTurnFire);
            wrapped.On("client.battle.userUnitBoardAdd", OnUserUnitBoardAddFire);
            // "userSpellApply" feeds OnSpellAppliedFromHand and "userSpellHeroApply" feeds
            // OnSpellAppliedByHero, each with its own argument type.
            wrapped.On("client.battle.userSpellApply", OnSpellAppliedHandler);
            wrapped.On("client.battle.userSpellHeroApply", OnHeroSpellAppliedHandler);
            // The "opponentState" notification is exposed as OnOpponentTurn.
            wrapped.On("client.battle.opponentState", OnOpponentTurnFire);
            wrapped.On("client.battle.userActivity", OnUserActivityFire);
            wrapped.On("client.battle.battleState", OnBattleStateFire);
            wrapped.On("client.battle.battleActions", OnBattleActionsFire);
            wrapped.On("client.battle.turnStart", OnTurnStartFire);
            wrapped.On("client.battle.turnFinish", OnTurnFinishFire);
            wrapped.On("client.battle.timers", OnTimersFire);
            wrapped.On("client.battle.timerIsUp", OnTimeIsUpFire);
            wrapped.On("client.battle.userUnitBoardMove", OnUserUnitBoardMoveFire);
        }

        private void OnUserUnitBoardMoveFire(ObjectOrArray obj)
        {
            OnUserUnitBoardMove.Fire(new Impl.BattleEventArgs.MovingCardInfo(obj));
        }

        /// <summary>
        /// Each event receives a freshly parsed object for every notification; no argument object
        /// is reused between notifications.
        /// </summary>
        public event Action<IUserMatch3PatrialTurn> OnUserMatch3PartialTurn;
        public event Action<IUserMatch3FinalTurn> OnUserMatch3FinalTurn;
        public event Action<IUserGiveUp> OnUserGiveUp;
        public event Action<IDoAction> OnDoAction;
        public event Action<IBattleFinish> OnBattleFinish;
        public event Action<BattleEventArgs.OpponentState.OpponentTurnState> OnOpponentTurn;
        public event Action<BattleEventArgs.UserActivity.UserActionData> OnUserAction;
        public event Action<IBattleState> OnBattleState;
        public event Action<IBattleActions> OnBattleActions;
        public event Action<ITurnInfo> OnTurnStart;
        public event Action<ITurnInfo> OnTurnFinish;
        public event Action<ITimerInfo> OnTimers;
        public event Action<ITimeIsUpInfo> OnTimeIsUp;
        public event Action<IUnitBoardAdd> OnUnitBoardAdd;
        public event Action<IAppliedSpellFromHandInfo> OnSpellAppliedFromHand;
        public event Action<IAppliedSpellInfo> OnSpellAppliedByHero;
        public event Action<IMovingCardInfo> OnUserUnitBoardMove;

        private void OnUserUnitBoardAddFire(NorleTia.ObjectOrArray obj)
        {
            OnUnitBoardAdd.Fire(new UnitBoardAddInfo(obj, _catalog));
        }

        private void OnSpellAppliedHandler(ObjectOrArray obj)
        {
            OnSpellAppliedFromHand.Fire(new AppliedSpellFromHandInfo(obj, _catalog));
        }

        private void OnHeroSpellAppliedHandler(ObjectOrArray obj)
        {
            OnSpellAppliedByHero.Fire(new AppliedSpellInfo(obj, _catalog));
        }

        private void OnTimeIsUpFire(ObjectOrArray obj)
        {
            OnTimeIsUp.Fire(new TimeIsUpInfo(obj));
        }

        private void OnTimersFire(ObjectOrArray obj)
        {
            OnTimers.Fire(new TimerInfo(obj));
        }
        private void OnTurnFinishFire(ObjectOrArray obj)
        {
            OnTurnFinish.Fire(new TurnInfo(obj));
        }

        private void OnTurnStartFire(ObjectOrArray obj)
        {
            OnTurnStart.Fire(new TurnInfo(obj));
        }

        /// <summary>
        /// Unlike the other handlers, this one logs on a parse failure: it traces the raw payload,
        /// logs an error, then rethrows with "throw;" so the original exception and stack trace
        /// reach the caller.
        /// </summary>
        private void OnBattleActionsFire(ObjectOrArray obj)
        {
            // Declared outside the try block so it is in scope for the Fire call; the catch always
            // rethrows, so a null value never reaches the event.
            BattleActions battleActions = null;
            try
            {
                battleActions = new BattleActions(obj);
            }
            catch
            {
                Log.Trace(obj.ToString());
                Log.Error("Error during parsing of battle actions.");
                throw;
            }

            OnBattleActions.Fire(battleActions);
        }

        private void OnBattleStateFire(ObjectOrArray obj)
        {
            OnBattleState.Fire(new BattleState(obj, _catalog));
        }

        private void OnUserMatch3FinalTurnFire(ObjectOrArray obj)
        {
            OnUserMatch3FinalTurn.Fire(new UserMatch3Turn(obj));
        }

        private void OnUserMatch3PartialTurnFire(ObjectOrArray obj)
        {
            OnUserMatch3PartialTurn.Fire(new UserMatch3Patrial(obj));
        }

        private void OnUserGiveupFire(ObjectOrArray obj)
        {
            OnUserGiveUp.Fire(new UserGiveUp(obj));
        }

        private void OnDoActionFire(ObjectOrArray obj)
        {
            OnDoAction.Fire(new DoAction(obj));
        }

        private void OnBattleFinishFire(ObjectOrArray obj)
        {
            OnBattleFinish.Fire(new BattleFinish(obj));
        }

        /// <summary>
        /// OpponentTurnState throws ArgumentException when "state" or "params" is missing, so this
        /// event only sees payloads that have both.
        /// </summary>
        private void OnOpponentTurnFire(ObjectOrArray obj)
        {
            OnOpponentTurn.Fire(new BattleEventArgs.OpponentState.OpponentTurnState(obj));
        }

        /// <summary>
        /// UserActionData throws InvalidOperationException when "action" or "args" is missing.
        /// </summary>
        private void OnUserActivityFire(ObjectOrArray obj)
        {
            OnUserAction.Fire(new BattleEventArgs.UserActivity.UserActionData(obj));
        }
    }
}
