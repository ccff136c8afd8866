/*
 * The battle's messages, with one event for each payload type. They cover Match3 turns, give-ups,
 * actions, the finish, opponent turns and user actions, state, actions lists, turn start and
 * finish, timers and time-outs. They also cover board additions, spells applied from hand or by a
 * hero, and unit moves on the board. IBattleContext exposes an instance as events, and each
 * subscriber receives the typed payload.
 */
using System;

namespace Model
{
    public interface IBattleEvents
    {
        event Action<IUserMatch3PatrialTurn> OnUserMatch3PartialTurn;
        event Action<IUserMatch3FinalTurn> OnUserMatch3FinalTurn;
        event Action<IUserGiveUp> OnUserGiveUp;
        event Action<IDoAction> OnDoAction;
        event Action<IBattleFinish> OnBattleFinish;
        event Action<Impl.BattleEventArgs.OpponentState.OpponentTurnState> OnOpponentTurn;
        event Action<Impl.BattleEventArgs.UserActivity.UserActionData> OnUserAction;
        event Action<IBattleState> OnBattleState;
        event Action<IBattleActions> OnBattleActions;
        event Action<ITurnInfo> OnTurnStart;
        event Action<ITurnInfo> OnTurnFinish;
        event Action<ITimerInfo> OnTimers;
        event Action<ITimeIsUpInfo> OnTimeIsUp;
        event Action<IUnitBoardAdd> OnUnitBoardAdd;
        event Action<IAppliedSpellFromHandInfo> OnSpellAppliedFromHand;
        event Action<IAppliedSpellInfo> OnSpellAppliedByHero;
        event Action<IMovingCardInfo> OnUserUnitBoardMove;
    }
}
