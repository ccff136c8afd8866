/*
 * Exposes battle progress through static state and events: the live instance, the current round, a
 * per-user loss streak kept in PlayerPrefs, and instance events. Awake registers the instance and
 * raises OnBattleLoaded. OnDestroy clears it, sets currentRound to -1 and raises OnBattleUnloaded.
 * Most hooks are empty. The state and turn-start hooks track the round; the immediate action and
 * opponent hooks raise events; battle finish updates the streak.
 */
using System;
using NorleTia;
using JetBrains.Annotations;
using M3.Animations;
using Main;
using Model;
using Model.Impl.BattleEventArgs.OpponentState;
using Model.Impl.BattleEventArgs.UserActivity;
using UnityEngine;

namespace Battle
{
    public class BattleSystemEvents : BattleHandler
    {
        public static event Action<BattleSystemEvents> OnBattleLoaded;
        public static event Action                     OnBattleUnloaded;
        [CanBeNull]
        public static        BattleSystemEvents currentBattleSystemEvents { get; private set; }

        /// <summary>
        /// The key includes the user id, so each account on the device keeps its own streak.
        /// </summary>
        private static string streakOfLosesVarName => "streakOfLoses." + Game.GetModel().userInfo.userId;
        /// <summary>
        /// True from the second loss in a row: two losses give a count of 2.
        /// </summary>
        public static  bool isInStreakOfLooses     => countLossesInRow > 1;

        /// <summary>
        /// PlayerPrefs.GetInt returns 0 for a missing key, so a user with no stored streak reads as
        /// 0.
        /// </summary>
        private static int countLossesInRow => PlayerPrefs.GetInt(streakOfLosesVarName);

        private static void ResetCountLosses()
        {
            PlayerPrefs.SetInt(streakOfLosesVarName, 0);
            PlayerPrefs.Save();
        }

        private static void IncrementCountLosses()
        {
            // Read, increment and write, saved at once so the count persists.
            PlayerPrefs.SetInt(streakOfLosesVarName, countLossesInRow + 1);
            PlayerPrefs.Save();
        }

        public static int currentRound { get; private set; }
        public static int currentTutorialBattleNumber { get; set; }

        /// <summary>
        /// If an instance is already registered, listeners are told it unloaded before this one
        /// replaces it and announces itself.
        /// </summary>
        public void Awake()
        {
            if (currentBattleSystemEvents != null)
            {
                OnBattleUnloaded.Fire();
            }

            currentBattleSystemEvents = this;
            OnBattleLoaded.Fire(this);
        }

        public void OnDestroy()
        {
            currentBattleSystemEvents = null;
            currentRound              = -1;

            OnBattleUnloaded.Fire();
        }

        public override void Reset()
        {
        }

        public override void OnBattleRequest(IGameModel model, IBattleContext request)
        {
        }

        /// <summary>
        /// Listeners hear of the state first, then currentRound takes its round. Later states are
        /// handled the same way.
        /// </summary>
        public override void OnInitialState(IBattleState battleState, ICompositeOfAnimations animations)
        {
            BattleStateReceived.Fire(battleState);
            currentRound = battleState.round;
        }

        public event Action<IBattleState> BattleStateReceived;

        public override void OnBattleState(IBattleState battleState, ICompositeOfAnimations animations)
        {
            BattleStateReceived.Fire(battleState);
            currentRound = battleState.round;
        }

        public override void OnUserMatch3FinalTurn(IUserMatch3FinalTurn turn, ICompositeOfAnimations animations)
        {
        }

        public override void OnUserMatch3FinalTurnImmediate(IUserMatch3FinalTurn turn, ICompositeOfAnimations animations)
        {
        }

        public override void OnUserMatch3PartialTurn(IUserMatch3PatrialTurn turn, ICompositeOfAnimations animations)
        {
        }

        public override void OnUserGiveUp(IUserGiveUp userGiveUp, ICompositeOfAnimations animations)
        {
        }

        public event Action<IDoAction,ICompositeOfAnimations> DoAction;

        public override void OnDoAction(IDoAction doAction, ICompositeOfAnimations animations)
        {
        }

        public IDoAction lastDoAction { get; private set; }

        /// <summary>
        /// Stores the action and raises DoAction with the composite shared by immediate dispatch,
        /// so subscribers can append animations to it.
        /// </summary>
        public override void OnDoActionImmediate(IDoAction doAction, ICompositeOfAnimations animations)
        {
            lastDoAction = doAction;
            DoAction.Fire(doAction,animations);
            base.OnDoActionImmediate(doAction, animations);
        }

        /// <summary>
        /// Any winner id other than the local user's counts as a loss and extends the streak; a win
        /// resets it to 0. The tutorial battle number becomes -1 after every finish.
        /// </summary>
        public override void OnBattleFinish(IBattleFinish finish, ICompositeOfAnimations animations)
        {
            if (finish.idWinner != Game.GetModel().userInfo.userId)
            {
                IncrementCountLosses();
            }
            else
            {
                ResetCountLosses();
            }

            currentTutorialBattleNumber = -1;
        }

        public override void OnBattleActions(IBattleActions abilities, ICompositeOfAnimations animations)
        {
        }

        public override void OnTimers(ITimerInfo timerInfo, ICompositeOfAnimations animations)
        {
        }

        public override void OnTurnStart(ITurnInfo turnInfo, ICompositeOfAnimations animations)
        {
            currentRound = turnInfo.round;
        }

        public override void OnTimeIsUp(ITimeIsUpInfo timeIsUpInfo, ICompositeOfAnimations animations)
        {
        }

        public override void OnTurnFinish(ITurnInfo turnInfo, ICompositeOfAnimations animations)
        {
        }

        public override void OnUnitBoardAdd(IUnitBoardAdd unitBoardAdd,
                                            ICompositeOfAnimations compositeOfAnimations)
        {
        }

        public override void OnSpellAppliedFromHand(IAppliedSpellFromHandInfo spell,
                                                    ICompositeOfAnimations animations)
        {
        }

        public override void OnUserUnitsMovePost(IMovingCardInfo moveInfo,
                                                 ICompositeOfAnimations animations)
        {
        }

        public event Action<OpponentTurnState> OpponentsTurn;

        public override void OnOpponentsTurn(OpponentTurnState opponentTurnState,
                                             ICompositeOfAnimations animations)
        {
        }

        public override void OnOpponentsTurnImmediate(OpponentTurnState opponentTurnState,
                                                      ICompositeOfAnimations animations)
        {
            // Raised from the immediate hook, so subscribers hear of the turn during dispatch
            // rather than from the queued pass.
            OpponentsTurn.Fire(opponentTurnState);
            base.OnOpponentsTurnImmediate(opponentTurnState, animations);
        }

        public override void OnUserAction(UserActionData actionData,
                                          ICompositeOfAnimations  animations)
        {
        }

        public event Action CardSelected;

        /// <summary>
        /// Public raisers for events that no BattleDriver hook raises.
        /// </summary>
        public void OnCardSelected()
        {
            CardSelected.Fire();
        }

        public event Action CardPlaced;

        public void OnCardPlaced()
        {
            CardPlaced.Fire();
        }

        public event Action IconOnFieldTapped;

        public void OnIconOnFieldTapped()
        {
            IconOnFieldTapped.Fire();
        }

        public event Action FieldCardsHilited;

        public void OnFieldCardsHilited()
        {
            FieldCardsHilited.Fire();
        }
    }
}
