/*
 * Snaps the scroll view to the nearest anchor item each time it stops moving, while enabled.
 */
using UnityEngine;

namespace Scroll {
	public class AnchorScroll : BaseAnchorScroll {
		protected override void Awake() {
			base.Awake();
			scrollPanel.onStoppedMoving += OnStopMoving;
		}

		private void OnStopMoving() {
			if (enabled) {
				Align();
			}
		}

		private void Align() {
			int closestIndex = FindClosestChild();
			if (closestIndex >= 0) {
				ScrollTo(closestIndex, false);
			}
		}
	}
}
