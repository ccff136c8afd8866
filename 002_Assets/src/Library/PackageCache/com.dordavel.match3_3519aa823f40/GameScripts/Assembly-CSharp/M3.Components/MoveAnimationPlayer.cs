/*
 * Animates the player's own move. For each path step, the field model swaps two elements at once
 * and both element views pend a move using the owner's swap duration and ease. PlayCorotine starts
 * every pending move and completes when no registered element is in progress, then fires the
 * callback. Paths added while playing start their element moves immediately.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using M3.Animations;
using UnityEngine;
using Animation = M3.Animations.Animation;

namespace M3.Components
{
	internal class MoveAnimationPlayer : Animations.Animation
	{
		private readonly List<Element> _elements = new List<Element>();
		private readonly Match3FieldAnimation _owner;
		private readonly Action _onComplete;

		public MoveAnimationPlayer(Match3FieldAnimation owner, Action onComplete) : base(owner)
		{
			_owner = owner;
			_onComplete = onComplete;
		}

		public void AddMoveAnimations(PointsPath path)
		{
			var move = new Move(path);
			move.ApplyTo(SwapAnimation);
		}

		protected override IEnumerator PlayCorotine()
		{
			_elements.ForEach(e => e.PlayPended());
			while (_elements.Any(e => e.inProgress))
			{
				yield return null;
			}
			CompleteAction();
			_onComplete.Fire();
		}

		private void SwapAnimation(Point a, Point b)
		{
			Audio.M3AudioController.PlayEvent(Audio.EAudioEventTag.GemChangeWithAnother);
			PendAnimation(a, b);
			PendAnimation(b, a);
			_owner.Field.SwapElementsWitoutPositionSet(a, b);
		}

		private void PendAnimation(Point from, Point to)
		{
			var field = _owner.Field;
			var element = field.GetElement(from);

			if (element == null || element == _owner.dontAnimatElement)
				return;

			var sourceLocalPosition = field.CalcLocalPosition(from);
			var targetLocalPosition = field.CalcLocalPosition(to);
			// The element pends its move with the base class's owner, while duration and ease come
			// from the field animation.
			element.PendMoveAnimation(owner, sourceLocalPosition, targetLocalPosition, _owner.PlayerSwapDuration, _owner.PlayerSwapEase);
			RegisterElement(element);
		}

		private void RegisterElement(Element element)
		{
			// During playback the initial PlayPended pass has already run, so new moves are
			// started here instead.
			if (inProgress)
			{
				element.PlayPended();
			}

			// An element swapped several times is registered once, so the completion wait checks
			// it only once.
			if (_elements.Contains(element)) return;
			_elements.Add(element);
		}
	}
}
