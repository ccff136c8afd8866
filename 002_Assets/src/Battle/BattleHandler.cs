/*
 * Base class for battle event receivers. Every hook is an empty virtual, so a subclass overrides
 * only the events it needs and inherits no-ops for the rest. At the start of a battle BattleDriver
 * calls Reset and then OnBattleRequest. After that it calls one hook per battle event, passing a
 * composite of animations the handler may append to.
 */
using M3.Animations;
using Model;
using Model.Impl.BattleEventArgs.OpponentState;
using Model.Impl.BattleEventArgs.UserActivity;
using UnityEngine;

namespace Battle
{
    public class BattleHandler : MonoBehaviour
    {
        /// <summary>
        /// Called on each handler at every battle start, before OnBattleRequest. Override it to
        /// clear per-battle state.
        /// </summary>
        public virtual void Reset()
        {
        }

        /// <summary>
        /// The model passed in is null if the battle starts before the driver's Start has read it.
        /// </summary>
        public virtual void OnBattleRequest(IGameModel model, IBattleContext request)
        {
        }

        /// <summary>
        /// Receives only the first state of a battle; later states go to OnBattleState.
        /// </summary>
        public virtual void OnInitialState(IBattleState battleState, ICompositeOfAnimations animations)
        {
        }

        public virtual void OnBattleState(IBattleState battleState, ICompositeOfAnimations animations)
        {
        }

        public virtual void OnUserMatch3FinalTurn(IUserMatch3FinalTurn turn, ICompositeOfAnimations animations)
        {
        }

        /// <summary>
        /// The driver calls these hooks synchronously while it dispatches the event: this one,
        /// OnUserMatch3PartialTurn, OnDoActionImmediate, OnUserUnitsMovePost,
        /// OnOpponentsTurnImmediate and OnTimers. All handlers share one composite.
        /// </summary>
        public virtual void OnUserMatch3FinalTurnImmediate(IUserMatch3FinalTurn turn, ICompositeOfAnimations animations)
        {
        }

        public virtual void OnUserMatch3PartialTurn(IUserMatch3PatrialTurn turn, ICompositeOfAnimations animations)
        {
        }

        public virtual void OnUserGiveUp(IUserGiveUp userGiveUp, ICompositeOfAnimations animations)
        {
        }

        public virtual void OnDoActionImmediate(IDoAction doAction, ICompositeOfAnimations animations)
        {
        }

        /// <summary>
        /// Queued hooks get a composite of their own that is already in the player's queue.
        /// Animations appended to it sit in this handler's slot.
        /// </summary>
        public virtual void OnDoAction(IDoAction doAction, ICompositeOfAnimations animations)
        {
        }

        public virtual void OnBattleFinish(IBattleFinish finish, ICompositeOfAnimations animations)
        {
        }

        public virtual void OnBattleActions(IBattleActions abilities, ICompositeOfAnimations animations)
        {
        }

        public virtual void OnTimers(ITimerInfo timerInfo, ICompositeOfAnimations animations)
        {
        }

        public virtual void OnTurnStart(ITurnInfo turnInfo, ICompositeOfAnimations animations)
        {
        }

        public virtual void OnTimeIsUp(ITimeIsUpInfo timeIsUpInfo, ICompositeOfAnimations animations)
        {
        }

        public virtual void OnTurnFinish(ITurnInfo turnInfo, ICompositeOfAnimations animations)
        {
        }

        public virtual void OnUnitBoardAdd(IUnitBoardAdd unitBoardAdd,
                                           ICompositeOfAnimations compositeOfAnimations)
        {
        }

        public virtual void OnSpellAppliedFromHand(IAppliedSpellFromHandInfo spell,
                                                   ICompositeOfAnimations animations)
        {
        }

        public virtual void OnUserUnitsMovePost(IMovingCardInfo moveInfo,
                                                ICompositeOfAnimations animations)
        {
        }

        public virtual void OnOpponentsTurn(OpponentTurnState opponentTurnState,
                                            ICompositeOfAnimations animations)
        {
        }

        public virtual void OnOpponentsTurnImmediate(OpponentTurnState opponentTurnState,
                                                     ICompositeOfAnimations animations)
        {
        }

        public virtual void OnUserAction(UserActionData actionData,
                                         ICompositeOfAnimations  animations)
        {
        }

        public virtual void OnSpellAppliedByHero(IAppliedSpellInfo appliedSpellInfo,
                                                 ICompositeOfAnimations compositeOfAnimations)
        {
        }
    }
}
