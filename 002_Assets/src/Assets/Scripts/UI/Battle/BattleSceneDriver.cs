/*
 * Connects battle model events to the battle scene's views. Each On* method receives an
 * ICompositeOfAnimations and only queues work on it. State switches go through
 * BattleSceneStateController, and the matching board updates are added as actions, so they run in
 * order when the animations play. Big-card and small-card drivers are kept in step by updating
 * both from the same data. A spell registered by OnSpellApplied or OnSpellAppliedByHero is held in
 * _battleSpellEffects until the next OnAbilitiesApplyedByUnits consumes it. The cached battle
 * state and last turn info feed the session label and hero-ability display.
 */
using System.Collections.Generic;
using System;
using NorleTia;
using JetBrains.Annotations;
using M3;
using M3.Animations;
using M3.Components;
using Model;
using UI.Battle.CardAnimations;
using UI.Battle.CardAnimations.SpellEffects;
using UI.Battle.HeroAbility;
using UI.Battle.VisualModel;
using UI.Windows.Match3.Wnd.Surrender;
using UnityEngine;

namespace UI.Battle
{
    public class BattleSceneDriver : MonoBehaviour
    {
        public BattleSceneStateController battleSceneState;
        public BigCardsStateDriver bigCardsStateDriver;
        public HeroAbilityController heroAbility;
        public UILabel sessionLabel;
        public SmallCardsStateDriver smallCardsStateDriver;
        public M3StageCardsNextTurnMark M3StageCardsNextTurnMark;
        public Match3Driver m3Driver;
        public UI.Battle.Timer.TimerAggregator timer;
        public AbilityApplicationComponent abilityApplicationComponent;
        public CardApplicationComponent cardApplicationComponent;
        public CharacterSelectOpponent characterSelectOpponent;
        public Transform cardAttackAnimPanel;
        public UILabel MoveCardHintLabel; 

        /// <summary>
        /// For debuggin purpopses only
        /// </summary>
        public AnimationPlayer AnimationPlayerForDebuggingOnly;

        /// <summary>
        /// Shared with every animation built for a turn through AdditionalAnimationInfo.
        /// </summary>
        public CardAnimations.AttackMovementInfo AttackMovementInfo = new CardAnimations.AttackMovementInfo();
        /// <summary>
        /// Holds at most one pending spell effect between a spell being applied and the next
        /// unit-ability sequence being built.
        /// </summary>
        private readonly BattleSpellEffects _battleSpellEffects = new BattleSpellEffects();

        /// <summary>
        /// Set by OnStartBattle and ConstructOrUpdateBoardState. UpdateHeroAbility dereferences it,
        /// so one of those two must run first.
        /// </summary>
        private IBattleState _cachedBattleState;

        /// <summary>
        /// Give-up action supplied at battle start. The surrender confirmation invokes it and then
        /// clears it.
        /// </summary>
        private Action _sendGiveUp;

        /// <summary>
        /// One-shot callback, fired and cleared when the state controller reports a finished
        /// switch.
        /// </summary>
        private Action _onStateSwitchCallback;

        /// <summary>
        /// Changes the hint label's text as smallCardsStateDriver.MoveCards walks the player
        /// through picking a unit and then its new cell.
        /// </summary>
        private class MoveUnitHint : IMoveUnitHint
        {
            private readonly UILabel _label;

            public MoveUnitHint(UILabel label)
            {
                _label = label;
            }

            public void ShowMainHint()
            {
                _label.text = Locale.GetText("ET_CHOOSE_MOVABLE_UNIT_TO_MOVE");
            }

            public void ShowChooseNewPlaceHint()
            {
                _label.text = Locale.GetText("ET_CHOOSE_NEW_PLACE_FOR_MOVABLE_UNIT");
            }
        }

        /// <summary>
        /// Stores the give-up action and state, then refreshes the label. Tutorial battles also
        /// turn off the hero-ability description and use the tutorial disappear style for match-3
        /// elements.
        /// </summary>
        public void OnStartBattle(IBattleState state, Action giveUp)
        {
            _sendGiveUp = giveUp;
            _cachedBattleState = state;
            SetupBattleIdLabel(state);
			heroAbility.disableDescription = state.gameType == GameTypes.Tutorial;

		    DisappearStyle disappearStyle = DisappearStyle.Normal;
            if (state.gameType == GameTypes.Tutorial)
                disappearStyle = DisappearStyle.Tutorial;

            m3Driver.ElementDisappearStyle = disappearStyle;
        }

        /// <summary>
        /// Once turn info exists, the label shows its round instead of the state's round.
        /// </summary>
        public void UpdateBattleTurnInfo(ITurnInfo info)
        {
            _lastTurnInfo = info;
            if (_cachedBattleState != null)
                SetupBattleIdLabel(_cachedBattleState);

        }

        private void SetupBattleIdLabel(IBattleState state)
        {
            // Shows "battleId.round". For example, id 42 with state round 3 and turn info round 5
            // gives "42.5", and "42.3" before any turn info arrives.
            sessionLabel.text = String.Format("{0}.{1}", state.id, _lastTurnInfo != null ? _lastTurnInfo.round : state.round);
        }

        /// <summary>
        /// Метод для создания анимации показа оппонентом фишек и того, что у оппонента следующий ход
        /// </summary> 
        public void InitOpponentMove()
        {
            // Clears our player's hints before the next-turn marks switch to the opponent.
            smallCardsStateDriver.ourPlayer.ClearHints();
            M3StageCardsNextTurnMark.UseOpponentPlayer();
            M3StageCardsNextTurnMark.InitializeCards();
        }

        [UsedImplicitly]
        public void SendGiveUp()
        {
            // Only confirming in the surrender window sends the give-up. The field is then set to
            // null so it is not invoked again through this field.
            WndSurrender.Show(new WndSurrenderInfo(() =>
            {
                _sendGiveUp.Fire();
                _sendGiveUp = null;
            }));
        }

        public void OnUnitsMove(UnitMoveInfo[] unitsMoveInfo, [NotNull] Action<UnitMoveResult[]> onUnitsMove, ICompositeOfAnimations animations)
        {
            // Checked eagerly, because the callback is only used later inside a queued action,
            // where a null would fail far from the caller.
            if(onUnitsMove == null)
                throw new ArgumentNullException("onUnitsMove");
            battleSceneState.SwitchToState(BattleSceneStates.StageMove, animations);
			// Runs only after the StageMove switch queued above has played. The next-turn marks
			// below, however, are set right away and not queued.
			animations.AppendAction(() => smallCardsStateDriver.MoveCards(unitsMoveInfo, onUnitsMove, new MoveUnitHint(MoveCardHintLabel)));
            M3StageCardsNextTurnMark.UseCurrentPlayer();
            M3StageCardsNextTurnMark.InitializeCards();
        }


        public void OnUnitMovePost(IMovingCardInfo moveInfo, ICompositeOfAnimations animations)
        {
            // Both drivers are updated in one queued action so the big and small boards never show
            // different positions.
            animations.AppendAction(
                () =>
                    {
                        bigCardsStateDriver.ActualizeMoveResult(moveInfo.unitId, moveInfo.targetCell, moveInfo.playerId);
                        smallCardsStateDriver.ActualizeMoveResult(moveInfo.unitId, moveInfo.targetCell, moveInfo.playerId);
                    });
        }

        public void OnUnitChoose(UnitsChooseActionData chooseData, IUserCardChooseResult userCardChoose, ICompositeOfAnimations animations)
        {
            battleSceneState.SwitchToState(BattleSceneStates.StageSelectCard, animations);
        	// The card choice starts only after the switch to StageSelectCard has played.
        	animations.AppendAction(() => smallCardsStateDriver.StartUnitChoose(chooseData, userCardChoose));

            M3StageCardsNextTurnMark.UseCurrentPlayer();
            M3StageCardsNextTurnMark.InitializeCards();
        }

        public void OnTimeIsUp()
        {
            smallCardsStateDriver.TimerIsUp();
        }

        /// <summary>
        /// Builds one animation builder per board from the same turn result. If the big view is
        /// needed, the battle plays on the big board and the small board jumps to final values
        /// afterwards. Otherwise the small board animates and the big board jumps to final values.
        /// </summary>
        public void OnAbilitiesApplyedByUnits(IBattleActions battleActions, ICompositeOfAnimations animations)
        {
            BattleTurnResult turnResult = new BattleTurnResult(battleActions);
            AdditionalAnimationInfo additionalAnimationInfo = new AdditionalAnimationInfo(m3Driver, AttackMovementInfo, cardAttackAnimPanel);

            var animationsBig = new BattleAnimationsBuilder(bigCardsStateDriver, turnResult, additionalAnimationInfo);
            var animationsSmall = new BattleAnimationsBuilder(smallCardsStateDriver, turnResult, additionalAnimationInfo);
            if(animationsBig.isNeedsBigView)
            {
                // Saved so the scene can go back to the stage it was in before the battle
                // close-up.
                BattleSceneStates previousState = battleSceneState.state;
                battleSceneState.SwitchToState(BattleSceneStates.StageBattle, animations);
				animations.AppendAction(() => UpdateCollectedGems(turnResult));
                animations.AppendAction(bigCardsStateDriver.DeactivateAllTurnMarks);

			    // These tutorial hooks run now, while the queue is being built. Their before and
			    // after calls bracket the point where the big-board sequence is added.
			    Tutorial.Battle.BattleTutorial.SetAnimationPlayerForTutorial(animations);
                Tutorial.Battle.BattleTutorial.BattleBigScreenBeforeAttack();
                // _battleSpellEffects is passed in here, so a registered spell effect becomes part
                // of this sequence.
                animations.AddAnimation(animationsBig.BuildSequence(TimingsOnBigScreen, _battleSpellEffects));
                Tutorial.Battle.BattleTutorial.BattleBigScreenAfterAttack();
			    Tutorial.Battle.BattleTutorial.ResetAnimationPlayerForTutorial();

                animations.AppendAction(() => animationsSmall.ApplyFinalValues());

                // When a hero dies the scene stays on the battle stage instead of switching back.
                if(!animationsBig.isHeroKilled)
                    battleSceneState.SwitchToState(previousState, animations);
            }
            else
            {
                animations.AddAnimation(animationsSmall.BuildSequence(TimingsOnSmallScreen, _battleSpellEffects));
                animations.AppendAction(() => animationsBig.ApplyFinalValues());
            }
            // Clears the effect after both possible branches, so one spell is never applied to a
            // later turn's sequence.
            _battleSpellEffects.Clear();            
        }

        private void UpdateCollectedGems(BattleTurnResult turnResult) {
			// Shows gems for the player who acted in this turn.
			var currentPlayer = GetPlayerViewForPlayerWithDifferentId(bigCardsStateDriver, turnResult.playerId).player;
            bigCardsStateDriver.UpdateCollectedGems(currentPlayer);
        }

        /// <summary>
        /// Returns the enemy view when the id differs from ours, and our own view otherwise. For
        /// example, with our id 7, id 9 gives enemyPlayer and id 7 gives ourPlayer.
        /// </summary>
        private static PlayerView GetPlayerViewForPlayerWithDifferentId(CardsStateDriver state, long playerId) {
            var ourPlayerId = state.ourPlayer.player.player.playerId;
            return (playerId != ourPlayerId) ? state.enemyPlayer : state.ourPlayer;
        }

        /// <summary>
        /// Re-caches the state before refreshing the label, so the label and later hero-ability
        /// lookups use this state.
        /// </summary>
        public void ConstructOrUpdateBoardState(IGameModel model, IBattleState battleState)
        {
            _cachedBattleState = battleState;
            SetupBattleIdLabel(battleState);

            bigCardsStateDriver.ConstructOrUpdateBoardState(model, battleState);
            smallCardsStateDriver.ConstructOrUpdateBoardState(model, battleState);
        }

        public void OnUnitBoardAdd(IUnitBoardAdd unitBoardAdd,int factionId, ICompositeOfAnimations compositeOfAnimations)
        {
            // Only an opponent's placement gets a reveal animation and sound. Our own cards are
            // simply added.
            if (IsOpponentsTurn())
            {
                var getOpponentCardAnimation = cardApplicationComponent.CreateShowCardAnimation(unitBoardAdd, factionId, characterSelectOpponent);
                compositeOfAnimations.AddAnimation(getOpponentCardAnimation);
                compositeOfAnimations.AppendAction(() => Audio.M3AudioController.PlayEvent(Audio.EAudioEventTag.CardAddToDesk));
            }
            // Queued after the optional reveal, so the card appears on the boards only once it has
            // been shown.
            compositeOfAnimations.AppendAction(() => AddCard(unitBoardAdd));
        }

        private void AddCard(IUnitBoardAdd unitBoardAdd)
        {
            // The small board is filled first, and its item is checked after the big board is also
            // updated.
            var uiBoardItem = smallCardsStateDriver.AddCard(unitBoardAdd);
            bigCardsStateDriver.AddCard(unitBoardAdd);

            if (!uiBoardItem.isCorrectlyVisible)
                throw new InvalidOperationException("Card not visible after adding.");
        }

        public void UpdateHeroAbility(IGameModel model)
        {
            // The opponent's ability is shown during opponent stages and ours otherwise. The last
            // argument to Set is false for the antagonist and true for the protagonist.
            if (IsOpponentsTurn()) {
                var antagonistHeroAbility = _cachedBattleState.AntagonistPlayerInfo(model).hero.heroAbility;
                heroAbility.Set(antagonistHeroAbility, model.catalog, false);
            } else {
                var playerHeroAbility = _cachedBattleState.ProtagonistPlayerInfo(model).hero.heroAbility;
                heroAbility.Set(playerHeroAbility, model.catalog, true);
            }
        }


        public void OnSpellApplied([NotNull] IAppliedSpellFromHandInfo appliedSpell, ICompositeOfAnimations compositeOfAnimations)
        {
            if (appliedSpell == null) throw new ArgumentNullException("appliedSpell");

            // The opponent selector is passed on only during the opponent's turn. On our turn null
            // is passed to the spell animation.
            CharacterSelectOpponent characterSelectOpponentTask = characterSelectOpponent;
            if (!IsOpponentsTurn())
            {
                characterSelectOpponentTask = null;
            }

            if (characterSelectOpponentTask != null)
            {
                // Highlights the hand slot the opponent used before the spell animation plays.
                characterSelectOpponent.SetSelection(appliedSpell.index);
            }

            compositeOfAnimations.AddAnimation(abilityApplicationComponent.BuildShowSpellAppliedAnimation(appliedSpell, characterSelectOpponentTask));
            
            var spellApplyInfo = SpellEffectInfo.BuildWithHand(appliedSpell, battleSceneState.userUnitCardSelectorController);
            // Only the latest registration is kept, because RegisterEffectInfo overwrites the
            // single stored effect.
            _battleSpellEffects.RegisterEffectInfo(spellApplyInfo);

        }

        /// <summary>
        /// Hero spells always play the hero-ability animation, with no selector highlight, then
        /// register their effect the same way as spells from the hand.
        /// </summary>
        public void OnSpellAppliedByHero([NotNull] IAppliedSpellInfo spell, ICompositeOfAnimations compositeOfAnimations)
        {
            compositeOfAnimations.AddAnimation(heroAbility.CreateApplyAnimation());

            var spellApplyInfo = SpellEffectInfo.BuildWithHero(spell, battleSceneState.userUnitCardSelectorController);
            _battleSpellEffects.RegisterEffectInfo(spellApplyInfo);
        }

        [InspectorButton]
        [UsedImplicitly]
        public void DebugPlayHeroAbility()
        {
            AnimationPlayerForDebuggingOnly.AddAnimation(heroAbility.CreateApplyAnimation());
        }

        public void OnSwitchToPlayerMatch3(ICompositeOfAnimations animations, Action callback)
        {
            // A second call before the switch completes replaces the earlier callback, so only the
            // latest one fires.
            _onStateSwitchCallback = callback;
            battleSceneState.SwitchToM3(animations);
            // Queued after the switch to StageM3, so unit highlights are removed once the match-3
            // stage is entered.
            animations.AppendAction(CleanupDisengageFromUnits);
        }

        private void CleanupDisengageFromUnits()
        {
            if(smallCardsStateDriver == null)
                return;
            var ourPlayer = smallCardsStateDriver.ourPlayer;
            if(ourPlayer == null)
                return;
            // The predicate accepts every item, so every occupied item of our player loses its
            // highlight.
            ourPlayer.GetOccupiedBoardItemsByIds(x => true).ForEach(VisualModel.MoveUnit.RemoveHiliteFromUnit);
        }

        public void CleanupBoard()
        {
            bigCardsStateDriver.CleanupBoard();
            smallCardsStateDriver.CleanupBoard();
        }

        public void OnUserGiveUp(IUserGiveUp userGiveUp, ICompositeOfAnimations animations)
        {
        }

        public void OnOpponentMoveStartStop(bool start)
        {

        }

        [UsedImplicitly]
        private void Awake()
        {
            // Subscribes in Awake so the stored state-switch callback is fired on every completed
            // switch.
            battleSceneState.OnSwitchComplete += UpdateBoardAfterSwitch;
        }

        private void UpdateBoardAfterSwitch(BattleSceneStates state)
        {
            if (_onStateSwitchCallback != null)
                _onStateSwitchCallback.Fire();
            _onStateSwitchCallback = null;
        }

        /// <summary>
        /// Based on the controller's state, which SwitchToState updates as soon as a switch is
        /// queued. During queue building it reflects the stage the queue is heading to, not the one
        /// on screen.
        /// </summary>
        private bool IsOpponentsTurn()
        {
            switch(battleSceneState.state)
            {
                case BattleSceneStates.StageOpponentCardSelect:
                case BattleSceneStates.StageOpponentMoveUnits:
                case BattleSceneStates.StageOpponent:
                    return true;
                default:
                    return false;
            }
        }

        [UsedImplicitly]
        public void PlayOpponentTurnSound() {
        }

        [UsedImplicitly]
        public void PlayOurTurnSound() {
            Audio.M3AudioController.PlayEvent(Audio.EAudioEventTag.OurTurn);            
        }

        [UsedImplicitly]
        public void PlayHeroAbilityFlyOut() {
            Audio.M3AudioController.PlayEvent(Audio.EAudioEventTag.HeroAbilityFlyAway);
        }

        /// <summary>
        /// Both boards wait 0.4 s before the first batch and 0.4 s after the last, with no pause
        /// between batches.
        /// </summary>
        static readonly BatchAnimationsSettings TimingsOnBigScreen = new BatchAnimationsSettings {
                                                                                                 DelayBeforeFirstBatch = 0.4f,
                                                                                                 DelayAfterLastBatch = 0.4f,
                                                                                                 DelayBetweenBatches = 0f
                                                                                             };
        static readonly BatchAnimationsSettings TimingsOnSmallScreen = new BatchAnimationsSettings {
                                                                                                    DelayBeforeFirstBatch = 0.4f,
                                                                                                    DelayAfterLastBatch = 0.4f,
                                                                                                    DelayBetweenBatches = 0f
                                                                                                };
        /// <summary>
        /// Last turn info received, preferred over the battle state's round for the session label.
        /// </summary>
        private ITurnInfo _lastTurnInfo;
    }
}
