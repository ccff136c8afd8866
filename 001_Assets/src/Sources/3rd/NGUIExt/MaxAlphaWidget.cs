/*
 * Several callers may pass alpha values during a frame. On the next Update the widget gets the
 * largest of them times its starting alpha, then the component disables itself until the next
 * call.
 */
using UnityEngine;

namespace Utils.Ngui
{
    public class MaxAlphaWidget: MonoBehaviour
    {
        [SerializeField] protected UIWidget _widget;
        protected float _alphaMultiplier;
        private float _targetAlpha;

        private void Awake()
        {
            _alphaMultiplier = _widget.alpha;
            enabled = false;
        }

        public void PassAlpha(float value)
        {
            _targetAlpha = Mathf.Max(value, _targetAlpha);
            enabled = true;
        }

        private void Update()
        {
            _widget.alpha = _targetAlpha * _alphaMultiplier;
            _targetAlpha = 0;
            enabled = false;
        }
    }
}
