/*
 * Shows a number between a start and an end value scaled by a serialized progress field, e.g. 100
 * to 300 at progress 0.5 shows "200" with group separators; the label text is rebuilt only when
 * progress changes.
 */
using System;
using UnityEngine;

namespace Utils.Ngui
{
    public class AnimCounterLabel: MonoBehaviour
    {
        [SerializeField] protected UILabel _label;
        [SerializeField] protected float _animProgress;

        private long _startValue;
        private long _delta;
        private float _lastUpdateProgress;

        public void SetStartEndValues(long start, long end)
        {
            _startValue = start;
            _delta = end - start;
            // MinValue makes the next LateUpdate redraw even if progress has not moved.
            _lastUpdateProgress = float.MinValue;
        }

        private void LateUpdate()
        {
            if (Mathf.Approximately(_animProgress, _lastUpdateProgress))
                return;

            _lastUpdateProgress = _animProgress;
            _label.text = (_startValue + Math.Round(_delta * _animProgress)).ToString("N0");
        }
    }
}
