/*
 * Connects finger input on the visual field to the logic Game and queues the resulting animations.
 * A drag activates the touched element, animates its path, then deactivates it and queues a
 * play-time move-and-collapse whose turn animations are followed by a visual-versus-logic check.
 * When an expected movement is set, the drag is validated at start and end, and the Game is cloned
 * at start so a rejected drag can be rolled back. Initialize must run before any move or collapse,
 * and Reset drops the game so those calls throw again.
 */
namespace M3.Components {
using System;
using System.Linq;
using Animations;
using Battle;
using NorleTia;
using JetBrains.Annotations;
using Model;
using Model.Impl;
using UnityEngine;

/// <summary>
/// Stage handler whose every callback does nothing.
/// </summary>
internal class TurnsAnimationStagesEmpty : ITurnsAnimationStages {
    public void BeginAnimation() { }

    public void ProcessingGameTurn(GameTurn turn) { }

    public void ProcessedGameTurn(GameTurn turn) { }

    public void EndAnimation(ICompositeOfAnimations contextOfAnimations) { }
}

public class Match3Driver : MonoBehaviour {
    public DisappearStyle ElementDisappearStyle = DisappearStyle.Normal;
    public AnimationPlayer AnimationPlayer;
    public FieldAnimationsStages AnimationsStagesHandler;
    public event Action<Point> OnMoveStart;

    public event Action<PointsPath> OnMove;

    public event Action<PointsPath> OnMoveEnd;

    public TimerController timer;
    public Match3FieldAnimation FieldAnimation;
    public Match3FieldAnimationsOpponentSimple BotAnimation;
    public Match3FieldSelector Selector;

    /// <summary>
    /// Null until Initialize and again after Reset. Most operations throw while it is null.
    /// </summary>
    [CanBeNull] public Game game { get; private set; }


    /// <summary>
    /// Replaces any previous game with a new one built from the state's field, seed and colors,
    /// then lays the logic field onto the visual Field.
    /// </summary>
    public void Initialize(IMatch3State state, bool puzzleMode = false) {
        if (Selector != null) Selector.Select(this, FieldAnimation, state.field.width, state.field.height);

        game = new Game(state.field, new ColorGenerator(state.seed, state.colors));
        Field.Initialize(game.field, puzzleMode);
    }

    private Element _activeElement;
    private Match3Field _field;

    public Match3Field Field {
        get { return _field; }
        // Unsubscribing from the old field's finger events before the swap keeps a replaced field
        // from driving this driver. Unity's bool conversion also treats a destroyed field as
        // absent.
        set {
            if (_field) {
                var oldMoveEvents = _field.fingerMoveEvents;
                oldMoveEvents.OnMoveStart -= OnFingerMoveStart;
                oldMoveEvents.OnMove -= OnFingerMove;
                oldMoveEvents.OnMoveEnd -= OnFingerMoveEnd;
            }

            _field = value;

            if (!_field)
                return;

            var newMoveEvents = _field.fingerMoveEvents;
            newMoveEvents.OnMoveStart += OnFingerMoveStart;
            newMoveEvents.OnMove += OnFingerMove;
            newMoveEvents.OnMoveEnd += OnFingerMoveEnd;
        }
    }


    [CanBeNull] private IExpectedUserMovement _expectedUserMovement;
    [CanBeNull] private Game _gameBackupForUnexpectedMovement;

    /// <summary>
    /// Installing a restriction during a drag triggers an error restart, while clearing it with
    /// null is allowed at any time.
    /// </summary>
    public void SetupExpectedUserMovement([CanBeNull] IExpectedUserMovement expectedUserMovement) {
        if (expectedUserMovement != null && _field.fingerMoveEvents.isMoving)
            Main.Game.RestartWithError("Try restrict moving while move in progress");

        _expectedUserMovement = expectedUserMovement;
    }

    public void SetNextGeneratedColors(int[] colors) {
        if (game == null)
            throw new InvalidOperationException("game == null");
        // Each int is cast directly to a color value, with no range check here.
        game.SetNextGeneratedColors(colors.Select(x=>(Colors)x).ToArray());
    }

    public bool isInitialized { get { return !(game == null); } }

    public void PauseUserInteractions() {
        if (Field) Field.PauseUserInteractions();
    }

    public void ResumeUserInteractions() {
        if (Field) Field.ResumeUserInteractions();
    }

    /// <summary>
    /// Only the animation is built now. The collapse itself happens when the queued step plays.
    /// </summary>
    public void MakeMatch3CollapseIfNeeded(ICompositeOfAnimations animations) {
        Log.Trace("MakeMatch3Turn for current state");

        animations.AppendAction(() => { Log.Trace("MakeMatch3Turn:BeforeCollapse"); });

        animations.AddAnimation(CreateCollapseIfNeededAction(ElementDisappearStyle));

        animations.AppendAction(() => { Log.Trace("MakeMatch3Turn:AfterCollapse"); });
    }

    /// <summary>
    /// Unlike the local move path, the logic move is applied immediately at call time, not when the
    /// animation plays, and no collapse follows.
    /// </summary>
    public void MoveWithOpponentAnimationPartial(PointsPath movePath, ICompositeOfAnimations animations) {
        if (game == null)
            throw new InvalidOperationException("Not initialized");
        Log.Trace("Move Partial {0}", movePath);

        FieldAnimation.CreateMoveAnimationForOpponentWithParts(movePath, animations);
        game.Move(new Move(movePath));
    }

    public void PendCompleteMoveAnimationForOpponentWithParts() {
        Log.Trace("PendCompleteMoveAnimationForOpponentWithParts");
        FieldAnimation.PendCompleteMoveAnimationForOpponentWithParts();
    }

    /// <summary>
    /// The bot timer runs only around the bot's move animation and is skipped when no timer is
    /// assigned. The logic move is applied at call time.
    /// </summary>
    public void MoveWithBotAnimation(PointsPath pointsPath, ICompositeOfAnimations animations) {
        if (BotAnimation == null)
            throw new InvalidOperationException("Setup Bot Animation");
        if (game == null)
            throw new InvalidOperationException("Not initialized");

        var animationPart = new AnimationsPlayedOneByOne();
        {
            animationPart.AppendAction(() => {
                if (timer != null)
                    timer.StartBotM3Timer();
            });
            animationPart.AddAnimation(BotAnimation.CreateMoveAnimationForOpponent(pointsPath));
            animationPart.AppendAction(() => {
                if (timer != null)
                    timer.StopAndHideBotM3Timer();
            });
        }

        animations.AddAnimation(animationPart);
        game.Move(new Move(pointsPath));
    }

    /// <summary>
    /// Comparison runs when the action plays, against the Field object built here rather than the
    /// caller's instance.
    /// </summary>
    public void AppendCompareFieldWithVisualState(Field field, ICompositeOfAnimations where) {
        field = new Field(field);
        where.AppendAction(() => CompareWithVisualState(field));
    }

    public void AppendCompareWithLogicState(IMatch3State state, ICompositeOfAnimations where) {
        state = new Match3State(state);
        where.AppendAction(() => CompareWithLogicState(state));
    }

    internal void Reset() {
        if (Field)
            Field.Clear();

        if (Selector)
            Selector.Reset();

        game = null;
    }

    /// <summary>
    /// The restore animation is queued, but the position snaps immediately to the cell of the
    /// path's final point. Clearing dontAnimatElement lets field animations move this element
    /// again.
    /// </summary>
    private void DeactivateElement(ICompositeOfAnimations animations, Point activeElementFinalPoint) {
        if (_activeElement != null)
            animations.AddAnimation(_activeElement.SetToInitialState());

        if (_activeElement != null)
            _activeElement.gameObject.transform.localPosition = Field.CalcLocalPosition(activeElementFinalPoint);
        _activeElement = null;

        FieldAnimation.dontAnimatElement = null;
    }

    /// <summary>
    /// Every activation must be paired with a deactivation, or the next drag start throws.
    /// </summary>
    private void ActivateElement(Point point) {
        if (_activeElement != null)
            throw new InvalidOperationException("Already actived.");

        _activeElement = Field.GetElement(point);
        FieldAnimation.dontAnimatElement = _activeElement;

        if (_activeElement == null)
            throw new ArgumentException("Element not found for point: " + point, "point");

        Audio.M3AudioController.PlayEvent(global::Audio.EAudioEventTag.GemPick);
    }

    private ITurnsAnimationStages CreateAnimationStagesHandler() {
        return AnimationsStagesHandler != null ? AnimationsStagesHandler.CreateAnimationStagesHandler() : null;
    }

    /// <summary>
    /// The three serial slots are appended up front to fix their order. When step1 plays, it runs
    /// the logic move, then fills step2 with turn animations and check with the comparison, and
    /// both play after step1 in the one-by-one sequence. With null turns, nothing animates but the
    /// check still runs.
    /// </summary>
    public IAnimation CreateMoveAndCollapseIfNeededAction(PointsPath overallMovePath, DisappearStyle style) {
        if (game == null)
            throw new InvalidOperationException("Not initialized");

        var animation = new AnimationsPlayedOneByOne();
        var step1 = animation.AppendSerial();
        var step2 = animation.AppendSerial();
        var check = animation.AppendSerial();

        System.Action processMove = () => {
            var turns = game.MoveAndCollapse(new Move(overallMovePath));

            if (turns == null) {
                AppendCompareFieldWithVisualState(game.field, check);
                return;
            }

            step2.AddAnimation(FieldAnimation.TurnsAnimation(turns, style, CreateAnimationStagesHandler()));

            AppendCompareFieldWithVisualState(game.field, check);
        };

        step1.AppendAction(processMove);
        return animation;
    }

    /// <summary>
    /// Same three-slot layout as the move variant, but it runs only a collapse on the current
    /// state.
    /// </summary>
    private IAnimation CreateCollapseIfNeededAction(DisappearStyle style) {
        if (game == null)
            throw new InvalidOperationException("Not initialized");

        var animation = new AnimationsPlayedOneByOne();
        var step1 = animation.AppendSerial();
        var step2 = animation.AppendSerial();
        var check = animation.AppendSerial();

        System.Action processMove = () => {
            var turns = game.Collapse();

            if (turns == null) {
                AppendCompareFieldWithVisualState(game.field, check);
                return;
            }

            step2.AddAnimation(FieldAnimation.TurnsAnimation(turns, style, CreateAnimationStagesHandler()));

            AppendCompareFieldWithVisualState(game.field, check);
        };

        step1.AppendAction(processMove);
        return animation;
    }

    /// <summary>
    /// The first mismatching valid point logs both fields and restarts with an error, and no
    /// further points are checked.
    /// </summary>
    void CompareWithLogicState(IMatch3State state) {
        if (game == null)
            throw new InvalidOperationException("Not initialized");

        foreach (var point in game.field.validPoints) {
            if (state.field[point] == game.field[point])
                continue;
            Log.Trace("Logic State:\n{0}", this.game.field);
            Log.Trace("Server State:\n{0}", state.field);
            Main.Game.RestartWithError("Logic state not the same");
            return;
        }
    }

    private void CompareWithVisualState(Field field) { Field.CompareVisualStateWithLogic(field); }

    /// <summary>
    /// Order matters here: validate the point, let the restriction reject or back up the game, then
    /// activate. Move-start listeners are notified only when no restriction is set.
    /// </summary>
    private void OnFingerMoveStart(Point point) {
        if (game == null)
            throw new InvalidOperationException("Not initialized");

        if (!game.field.isPointValid(point))
            throw new ArgumentOutOfRangeException("Point out of field: " + point, "point");

        if (IsMoveProhibitedAtStart(point))
            return;

        ActivateElement(point);
        AnimationPlayer.AddAnimation(_activeElement.SetActive());

        if (_expectedUserMovement != null)
            return;
        OnMoveStart.Fire(point);
    }

    /// <summary>
    /// A rejected start interrupts the finger gesture. An accepted one clones the game so
    /// IsMoveProhibitedAtEnd can restore it if the finished path is rejected.
    /// </summary>
    bool IsMoveProhibitedAtStart(Point point) {
        if (game == null)
            throw new InvalidOperationException("Not initialized");

        if (_expectedUserMovement == null)
            return false;

        if (!_expectedUserMovement.StartMove(point)) {
            _field.fingerMoveEvents.InterruptStartMove();
            return true;
        }

        _gameBackupForUnexpectedMovement = game.Clone();

        return false;
    }

    /// <summary>
    /// While restricted, the path goes to the expectation instead of OnMove listeners. The visual
    /// drag animation runs either way.
    /// </summary>
    private void OnFingerMove(PointsPath move) {
        FieldAnimation.ApplyMoveAnimationForCurrentPlayer(move, AnimationPlayer);

        if (_expectedUserMovement != null) {
            _expectedUserMovement.OnMove(move.Clone());
            return;
        }

        OnMove.Fire(move);
    }

    /// <summary>
    /// Deactivation happens even for an empty path, which then ends without any move. With a
    /// restriction, listeners are notified inside IsMoveProhibitedAtEnd, so OnMoveEnd is not fired
    /// here a second time.
    /// </summary>
    private void OnFingerMoveEnd(PointsPath overallMovePath) {
        DeactivateElement(AnimationPlayer, overallMovePath.GetFinalPathPoint());

        if (overallMovePath.Count == 0)
            return;

        var hasExpectedUserMovement = (_expectedUserMovement != null);

        if (IsMoveProhibitedAtEnd(overallMovePath))
            return;

        if (!hasExpectedUserMovement)
            OnMoveEnd.Fire(new PointsPath(overallMovePath));

        AnimationPlayer.AddAnimation(CreateMoveAndCollapseIfNeededAction(new PointsPath(overallMovePath),
            ElementDisappearStyle));
    }

    /// <summary>
    /// On acceptance, the start and end events suppressed during the drag are fired together. On
    /// rejection, the backup from the drag start is consumed to restore the game, and the visual
    /// field is rebuilt from it once queued animations reach that point.
    /// </summary>
    private bool IsMoveProhibitedAtEnd(PointsPath overallMovePath) {
        if (_expectedUserMovement == null)
            return false;

        if (_expectedUserMovement.EndMove(overallMovePath)) {
            OnMoveStart.Fire(overallMovePath.currentPoint);
            OnMoveEnd.Fire(overallMovePath.Clone());
            return false;
        }

        game = _gameBackupForUnexpectedMovement;
        _gameBackupForUnexpectedMovement = null;

        if (game == null)
            throw new InvalidOperationException("Failed to recover state.");

        // Workaround: animations may drop in prev state - should cancel them and move into prev state.
        AnimationPlayer.AppendAction(() => { Field.Initialize(game.field); });

        return true;
    }

    [UsedImplicitlyAttribute]
    void Update() {
        if (_activeElement == null)
            return;

        _activeElement.transform.localPosition = Field.uiPosInLocalCoordSpaceClampedToCollider;
    }

    public void M3TurnTimerElapsed() {
        if (Field)
            Field.M3TurnTimerElapsed();
    }

    /// <summary>
    /// The color change is applied to the logic game only after its animation has played.
    /// </summary>
    public IAnimation MakeColorChange(Fill colorChangeInfo) {
        if (game == null)
            throw new InvalidOperationException("Not initialized");

        var animation = new AnimationsPlayedOneByOne();

        animation.AddAnimation(FieldAnimation.CreateChangeColorAnimation(colorChangeInfo));
        animation.AppendAction(() => { game.ChangeColors(colorChangeInfo); });

        return animation;
    }
}
}
