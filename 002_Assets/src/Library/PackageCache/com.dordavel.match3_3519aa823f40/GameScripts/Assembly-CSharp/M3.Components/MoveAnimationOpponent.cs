/*
 * Animates an opponent move that may arrive in several parts. AddMoveAnimations turns each path
 * into swaps. Each swap updates the field model at once, queues a tween for the displaced element,
 * and gives the active element a new target cell. PlayCorotine runs the active element's animation
 * and, while it is in progress, plays the queued tweens one batch at a time. Stop lets the active
 * element finish its queued targets and return to its initial state before the completion callback
 * fires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NorleTia;
using DG.Tweening;
using JetBrains.Annotations;
using M3.Animations;
using UnityEngine;
using Animation = M3.Animations.Animation;
using Object = UnityEngine.Object;

namespace M3.Components
{
	public class MoveAnimationOpponent : Animations.Animation, IAnimationWithStop
	{
		/// <summary>
		/// Each single-cell move, for both the displaced elements and the active element, uses this
		/// duration.
		/// </summary>
		private const float SWAP_DURATION = 0.1F;

		private readonly Action _onComplete;
		private readonly Queue<ElementsSteps> _steps = new Queue<ElementsSteps>();
		private readonly Match3FieldAnimation _owner;

		private Element _activeElement;

		private ActiveElementAnimation _activeElementAnimation;
		private int _batch;
		private Direction _lastmoveDirection;

		private bool _stopPended;

		public MoveAnimationOpponent(Match3FieldAnimation owner, Action onComplete) : base(owner)
		{
			_owner = owner;
			_onComplete = onComplete;
			Log.Trace("New Anim Opp");
		}

		public void Stop()
		{
			_stopPended = true;
			if (_activeElementAnimation != null)
			{
				_activeElementAnimation.Stop();
			}
		}

		public void AddMoveAnimations([NotNull] PointsPath path)
		{
			if (path == null) throw new ArgumentNullException("path");
			if (path.Count == 0) throw new ArgumentException("Path is empty.", "path");

			var move = new Move(path);

			if (_activeElementAnimation == null)
			{
				// The active element is chosen once, from the first path's start cell; later parts
				// continue moving the same element.
				if (_stopPended) throw new InvalidOperationException("Trying activate element on stopped animation.");
				_activeElement = _owner.Field.GetElement(path.currentPoint);
				_activeElementAnimation = new ActiveElementAnimation(_owner.Field, _activeElement);
			}

			move.ApplyToEx2(SwapAnimation);
		}

		protected override IEnumerator PlayCorotine()
		{
			// At least one AddMoveAnimations call must come before playing, because this
			// dereferences the active animation.
			_activeElementAnimation.Play();
			var todo = new List<ElementsSteps>();
			while (_activeElementAnimation.inProgress)
			{
				yield return null;
				while (_steps.Count > 0)
				{
					// Batches are enqueued in non-decreasing order, so the front of the queue
					// belongs to the lowest batch. For example, batches [2,2,3] give one round of
					// two tweens and then a round of one.
					var nextBatch = _steps.Min(x => x.batch);
					while (_steps.Count > 0)
					{
						var steps = _steps.Peek();
						if (steps.batch != nextBatch)
						{
							Log.Trace("Batch: {0} elements: {1}", nextBatch, todo.Count);
							break;
						}
						todo.Add(steps);
						_steps.Dequeue();
					}

					var tweeners = todo.Select(x => x.CreateTweener()).ToList();
					// The next batch starts only after every tween of this one has stopped
					// playing.
					while (tweeners.Any(TweenExtensions.IsPlaying))
					{
						yield return null;
					}

					todo.Clear();
					yield return null;
				}
			}

			yield return _activeElementAnimation.WaitForCompletion();
			CompleteAction();
			_onComplete.Fire();
		}

		/// <summary>
		/// The batch number rises whenever the direction changes. For example, R,R,D gives batches
		/// n,n,n+1, and the first swap starts a new batch unless its direction equals Direction's
		/// default value.
		/// </summary>
		private void SwapAnimation(Point a, Point b, Direction moveDirection, Direction unused)
		{
			if (_lastmoveDirection != moveDirection)
			{
				_lastmoveDirection = moveDirection;
				_batch++;
			}
			// Both cells are pended, but PendAnimation skips the active element, so only the
			// displaced element gets a queued tween.
			PendAnimation(a, b);
			PendAnimation(b, a);
			Audio.M3AudioController.PlayEvent(Audio.EAudioEventTag.GemChangeWithAnother);
			// The model swap happens immediately, while on-screen positions are left to the
			// tweens.
			_owner.Field.SwapElementsWitoutPositionSet(a, b);
			// The active element's target is b, the cell it has just moved into.
			_activeElementAnimation.EnqueueTarget(b, _batch);
		}

		private void PendAnimation(Point from, Point to)
		{
			var field = _owner.Field;
			var element = field.GetElement(from);

			// Empty cells, the element excluded by the owner and the active element are not
			// tweened here.
			if (element == null || element == _owner.dontAnimatElement || element == _activeElement)
				return;

			var sourceLocalPosition = field.CalcLocalPosition(from);
			var targetLocalPosition = field.CalcLocalPosition(to);

			var steps = new ElementsSteps()
			{
				transform = element.transform,
				source = sourceLocalPosition,
				target = targetLocalPosition,
				duration = SWAP_DURATION,
				ease = Ease.Linear,
				batch = _batch,

			};
			_steps.Enqueue(steps);
		}

		struct ElementsSteps
		{
			public Transform transform;
			public Vector3 source;
			public Vector3 target;
			public float duration;
			public Ease ease;
			public int batch;

			public Tweener CreateTweener()
			{
				// Tweens already running on this transform are completed first, so an element
				// still in motion snaps to its end before the new tween starts.
				DOTween.Kill(transform , true);
				return transform.DOLocalMove(target, duration)
					.SetEase(ease);
			}
		}


		/// <summary>
		/// Moves the active element through its queued target cells until a stop is pended, then
		/// plays its reset animation.
		/// </summary>
		class ActiveElementAnimation : Animations.Animation, IAnimationWithStop
		{
			private readonly Element _activeElement;
			private readonly Match3Field _owner;

			private readonly LinkedList<Task> _targets = new LinkedList<Task>();
			private bool _stopPended;

			public ActiveElementAnimation([NotNull] Match3Field owner, Element activeElement) : base(owner)
			{
				if (owner == null) throw new ArgumentNullException("owner");
				if (activeElement == null) throw new ArgumentNullException("activeElement");
				_activeElement = activeElement;
				_owner = owner;
			}

			#region IAnimationWithStop Members

			public void Stop()
			{
				_stopPended = true;
			}

			#endregion

			public void EnqueueTarget(Point pos, int batch)
			{
				if (_targets.Count > 0)
				{
					var tail = _targets.Last.Value;
					// Swaps in the same batch overwrite the still-queued tail target, so a
					// straight run becomes a single tween. A target already taken by the player is
					// not extended; a new task is added instead.
					if (tail.batch == batch)
					{
						tail.target = _owner.CalcLocalPosition(pos);
						return;
					}
				}

				_targets.AddLast(new Task()
				{ target = _owner.CalcLocalPosition(pos)
				, batch = batch});
			}

			protected override IEnumerator PlayCorotine()
			{
				yield return _activeElement.SetActive().PlayAndWaitForCompletion();
				var nextEase = Ease.InCubic;
				do
				{
					// With nothing queued, one frame passes before the stop flag is checked again;
					// the loop ends only once the queue is empty and a stop is pended.
					if (_targets.Count == 0) yield return null;
					while (_targets.Count > 0)
					{
						var nextPoint = _targets.First.Value;
						_targets.RemoveFirst();
						// The ease moves from InCubic to Linear to OutCubic and never goes back.
						// Two targets play InCubic then Linear, and later tweens play OutCubic. A
						// lone first target plays InOutCubic.
						var currentEase = nextEase;
						if (nextEase == Ease.InCubic)
						{
							nextEase = Ease.Linear;
						}

						if (nextEase == Ease.Linear && _targets.Count == 0)
						{
							nextEase = Ease.OutCubic;
						}

						if (currentEase == Ease.InCubic && nextEase == Ease.OutCubic)
						{
							currentEase = Ease.InOutCubic;
						}

						yield return _activeElement.transform.DOLocalMove(nextPoint.target, SWAP_DURATION)
							.SetEase(currentEase)
							.WaitForCompletion();
					}
				} while (!_stopPended);
				// The element returns to its initial state only after stopping, and only then does
				// this animation complete.
				yield return _activeElement.SetToInitialState().PlayAndWaitForCompletion();

				CompleteAction();
			}

			class Task
			{
				public int batch;
				public Vector3 target;
			}
		}
	}
}
