/*
 * Fades a tutorial blackout widget between a transparent and a blackout colour. The fade uses a
 * 0..1 state advanced every frame in the current direction, and the widget is deactivated once it
 * has faded back to transparent.
 */
using UnityEngine;
using JetBrains.Annotations;

namespace Tutorial
{
	public class TutorialBlackout : MonoBehaviour
	{
		[SerializeField] protected UIWidget _widget;
		[SerializeField] protected float _colorChangeSpeed = 0.3f;
		[SerializeField] protected Color _blackoutColor;
		[SerializeField] protected Color _transparentColor;

		private float _currentState;
		private float _stateChangeSpeed;

		public void ActivateBlackout()
		{
			_stateChangeSpeed = 1f;
			ActivateWidget();
		}

		public bool isActive { get { return _widget.gameObject.activeSelf; } }

		private void ActivateWidget()
		{
			if (_widget.gameObject.activeSelf) return;
			_widget.gameObject.SetActive(true);
			Update();
		}

		public void DeactivateBlackout()
		{
			_stateChangeSpeed = -1;
		}

		[UsedImplicitly]
		private void Update()
		{
			// The state moves at _colorChangeSpeed per second and is clamped to 0..1; with the
			// default 0.3 a full fade takes about 1 / 0.3 ≈ 3.3 s. Activating while a fade-out is
			// under way only reverses the direction from the current state.
			_currentState = Mathf.Clamp01(_currentState + _stateChangeSpeed * _colorChangeSpeed * Time.deltaTime);
			var currentColor = Color.Lerp(_transparentColor, _blackoutColor, _currentState);
			_widget.color = currentColor;
			if (currentColor == _transparentColor && _stateChangeSpeed < 0) _widget.gameObject.SetActive(false);
		}
	}
}
