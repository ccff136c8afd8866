/*
 * Connects the match-3 board driver to a battle. The local player's gestures come from the driver
 * as start, move and end events and pass through a FingerPathForLiveView, which turns them into
 * partial and final move requests on the stored battle context. Turn notifications from other
 * users are replayed on the driver as opponent or bot animations, followed by a collapse and
 * checks against the turn's resulting state. OnBattleRequest stores the request and user id, and
 * OnInitialState initializes the driver, which the turn handlers then require. Reset pauses
 * interaction and drops the request.
 */
using M3;
using M3.Animations;
using M3.Components;
using M3.Controller;
using Model;
using UnityEngine;

namespace Battle.Match3
{
    public class BattleMatch3Component : BattleHandler
    {
        public Match3Driver Match3Driver;

        private IBattleContext _currentBattleRequest;

        private readonly FingerPathForLiveView _fingerPath = new FingerPathForLiveView();

        private long _userId;

        public BattleMatch3Component() { }

        public override void Reset()
        {
            base.Reset();
            Match3Driver.Reset();
            // Pausing after the reset keeps the board from accepting gestures while no battle
            // request is stored.
            Match3Driver.PauseUserInteractions();
            _currentBattleRequest = null;
        }

        public override void OnBattleRequest(IGameModel model, IBattleContext request)
        {
            base.OnBattleRequest(model, request);
            _currentBattleRequest = request;
            // This id lets the turn handlers skip notifications about the local user's own moves.
            _userId = model.userInfo.userId;
        }

        public override void OnInitialState(IBattleState battle, ICompositeOfAnimations animations)
        {
            base.OnInitialState(battle, animations);
            Match3Driver.Initialize(battle.match3State, false);
            EnsureInitialized();
        }

        public override void OnUserMatch3FinalTurnImmediate(
            IUserMatch3FinalTurn turn,
            ICompositeOfAnimations animations)
        {
            EnsureInitialized();
            
            base.OnUserMatch3FinalTurnImmediate(turn, animations);
            
            // Only non-bot turns get their completion animation pended here; this check does not
            // compare the user id, so it also runs for the local user's own turns.
            if (!turn.isBot)
            {
                Match3Driver.PendCompleteMoveAnimationForOpponentWithParts();
            }
            
        }

        public override void OnUserMatch3FinalTurn(IUserMatch3FinalTurn turn, ICompositeOfAnimations animations)
        {
            EnsureInitialized();
            base.OnUserMatch3FinalTurn(turn, animations);

            // The local user's own final turn already happened on the local board, so it is not
            // replayed.
            if (turn.userId == _userId)
            {
                return;
            }
            // The order matters: the move is animated first, then any collapse, and only then are
            // the logic state and the field compared with turn.resultingState.
            CreateAndPendFinalMoveAnimation(turn, animations);
            Match3Driver.MakeMatch3CollapseIfNeeded(animations);
            Match3Driver.AppendCompareWithLogicState(turn.resultingState, animations);
            Match3Driver.AppendCompareFieldWithVisualState(turn.resultingState.field, animations);
        }

        private void EnsureInitialized()
        {
            // Fails loudly rather than letting a turn or gesture go by with no board behind it.
            if (Match3Driver == null)
            {
                throw new System.InvalidOperationException("Reference to Match3Driver not set.");
            }
            if (!Match3Driver.isInitialized)
            {
                throw new System.InvalidOperationException("Match3Driver is not initialized");
            }
        }

        private void CreateAndPendFinalMoveAnimation(IUserMatch3FinalTurn turn, ICompositeOfAnimations animations)
        {
            // A bot turn is animated in one piece from its whole path, with no partial steps
            // before it.
            if (turn.isBot)
            {
                Match3Driver.MoveWithBotAnimation(turn.path.Clone(), animations);
                return;
            }

            // If partial turns already delivered every step, the path is empty and only the pended
            // completion is needed.
            if (turn.path.Count > 0)
            {
                Match3Driver.MoveWithOpponentAnimationPartial(turn.path.Clone(), animations);
            }
            Match3Driver.PendCompleteMoveAnimationForOpponentWithParts();
        }

        public override void OnUserMatch3PartialTurn(IUserMatch3PatrialTurn turn, ICompositeOfAnimations animations)
        {
            EnsureInitialized();
            base.OnUserMatch3PartialTurn(turn, animations);

            if (turn.userId == _userId)
            {
                return;
            }

            // Passes a copy, so the turn's own path is not shared with the driver.
            Match3Driver.MoveWithOpponentAnimationPartial(turn.path.Clone(), animations);
        }

        public void OnM3TurnTimerElapsed()
        {
            EnsureInitialized();
            Match3Driver.M3TurnTimerElapsed();
        }

        [JetBrains.Annotations.UsedImplicitly]
        void Awake()
        {
            // Awake dereferences Match3Driver without a check, so the field must be assigned
            // before this object wakes.
            Match3Driver.OnMoveStart += OnCurrentUserMoveStart;
            Match3Driver.OnMove += OnCurrentUserContinueMove;
            Match3Driver.OnMoveEnd += OnCurrentUserMoveEnd;

            _fingerPath.OnContinueMove += OnLiveContinueMove;
            _fingerPath.OnEndMove += OnLiveMoveEnd;
        }

        private void OnLiveMoveEnd(PointsPath pathRemainings)
        {
            // The remaining steps of the gesture are sent as the final move of this turn.
            EnsureInitialized();
            _currentBattleRequest.Match3FinalMove(pathRemainings);
        }

        private void OnLiveContinueMove(PointsPath pathSteps)
        {
            EnsureInitialized();
            _currentBattleRequest.Match3PartialMove(pathSteps);
        }

        private void OnCurrentUserMoveStart(Point point)
        {
            // If a new touch starts while a path is still open, the old path is interrupted before
            // the new one begins.
            if (_fingerPath.isStarted)
            {
                _fingerPath.InterruptStartMove();
            }
            _fingerPath.StartMove(point);
            // The battle's match-3 timer is started at the start of each gesture.
            _currentBattleRequest.StartMatch3Timer();
        }

        private void OnCurrentUserContinueMove(PointsPath pathObject)
        {
            _fingerPath.ContinueMove(pathObject);
        }

        private void OnCurrentUserMoveEnd(PointsPath overallPath)
        {
            EnsureInitialized();

            // Input is paused before the path is closed, so no new gesture can begin while the
            // final move is being sent.
            Match3Driver.PauseUserInteractions();
            _fingerPath.EndMove(overallPath);
        }
    }
}
