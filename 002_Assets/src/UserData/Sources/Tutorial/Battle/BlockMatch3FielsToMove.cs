/*
 * Tutorial step that makes the player perform one scripted match-3 move. It reads a path hint by
 * name from the tutorial data, installs a UserMovementBlock on the match-3 driver that checks
 * moves against that path, and fixes the colors generated next. After a delay it highlights the
 * path. The block raises the wrong-move event and shows the highlight again after each rejected
 * move. On a correct move it removes itself from the driver, raises the completed event and clears
 * the highlight.
 */
using System;
using System.Collections;
using NorleTia;
using M3;
using M3.Animations;
using M3.Components;
using Tutorial.Base;
using UnityEngine;


namespace Tutorial.Battle
{
	public class BlockMatch3FielsToMove : StepWithMatch3
	{
		public sealed class PathHint
		{
			/// <summary>
			/// Requires integer x and y. int.MinValue is the fallback that marks a missing field,
			/// so data without either coordinate throws. nextColors falls back to null when absent.
			/// </summary>
			public PathHint(IObject obj)
			{
				int x = (int) obj.GetInt64("x", int.MinValue);
				int y = (int) obj.GetInt64("y", int.MinValue);
				if (x == int.MinValue || y == int.MinValue)
					throw new ArgumentException("Undefined start point", "obj");

				string path = obj.GetString("path", null);

				this.path = new PointsPath(new Point(x, y), path, true);
				nextColors = obj.GetIntArray("nextColors", null);
			}
			public PointsPath path { get; private set; }
			public int[] nextColors { get; private set; }
		}

		private class UserMovementBlock : ExpectedUserMovement
		{
			private readonly ITutorialExecutionContext _tutorialExecutionContext;
			private readonly Match3Driver _driver;
			private readonly Match3FieldPathHilite _hilite;

			public UserMovementBlock(
				ITutorialExecutionContext tutorialExecutionContext,
				Match3Driver driver,
				PointsPath expectedMove,
				Match3FieldPathHilite hilite)
				: base(expectedMove)
			{
				_tutorialExecutionContext = tutorialExecutionContext;
				_driver = driver;
				_hilite = hilite;
			}

			private void OnSuccessMove()
			{
				// Removing the expected movement first takes this block off the driver once the
				// scripted move is done.
				_driver.SetupExpectedUserMovement(null);
				_tutorialExecutionContext.tutorialSystemData.TriggerEvent(MATCH3_COMPLETED);
				_hilite.ClearEffect();

				Funnel.InitializationFunnel.PostBreadcrumb("tutorial.stopWait", ":m3.correctMove." + eventSuffix);
			}

			private void OnMoveError()
			{
				_tutorialExecutionContext.tutorialSystemData.TriggerEvent(SHOW_MATCH3_MOVE);
				_hilite.ShowEffect();
				++_m3MoveFails;

				Funnel.InitializationFunnel.PostBreadcrumb(
					"tutorial.m3MoveFailed." + eventSuffix,
					_m3MoveFails.ToString());
			}

			public override bool StartMove(Point point)
			{
				// The cursor hint is hidden on every touch. A rejected start shows the full effect
				// again through OnMoveError, while an accepted start hides the floor effect at the
				// touched cell.
				_hilite.HideCursorEffect();
				var result = base.StartMove(point);

				if (result == false)
					OnMoveError();
				else
					OnPointVisited(point);

				return result;
			}

			public override bool EndMove(PointsPath overallMovePath)
			{
				var result = base.EndMove(overallMovePath);
				if (result)
					OnSuccessMove();
				else
					OnMoveError();

				return result;
			}

			protected override void OnPointVisited(Point point)
			{
				_hilite.HideFlooreffect(point);
			}
		}

		public const string SHOW_MATCH3_MOVE = "wrongMatch3Move";
		public const string MATCH3_COMPLETED = "correctMatch3Move";

		private readonly string _dataEntryName;
		private readonly float _delayBeforeEffectStart;

		public BlockMatch3FielsToMove(string dataEntryName, float delayBeforeEffectStart)
		{
			_dataEntryName = dataEntryName;
			_delayBeforeEffectStart = delayBeforeEffectStart;
		}

		/// <summary>
		/// Static, so the failure count is shared by every instance of this step and only grows;
		/// its value is sent as the breadcrumb payload.
		/// </summary>
		private static int _m3MoveFails = 0;

		private static string eventSuffix
		{
			get 
			{
				return string.Format("battle{0}.round{1}",
					global::Battle.BattleSystemEvents.currentTutorialBattleNumber,
					global::Battle.BattleSystemEvents.currentRound);
			}
		}

		protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext)
		{
			var data = executionContext.tutorialSystemData.GetDataHint(_dataEntryName);
			var pathHint = new PathHint(data);

			Funnel.InitializationFunnel.PostBreadcrumb("tutorial.startWait", ":m3.correctMove." + eventSuffix);

			match3Driver.SetupExpectedUserMovement(new UserMovementBlock(
				executionContext,
				match3Driver,
				pathHint.path,
				pathHilite));
			match3Driver.SetNextGeneratedColors(pathHint.nextColors);

			yield return new WaitForSeconds(_delayBeforeEffectStart);

			// The highlight is set up only after the delay, while the movement block is already
			// installed from before the wait.
			pathHilite.Setup(pathHint.path);
			pathHilite.ShowEffect();
			executionContext.tutorialSystemData.TriggerEvent(SHOW_MATCH3_MOVE);
		}
	}
}
