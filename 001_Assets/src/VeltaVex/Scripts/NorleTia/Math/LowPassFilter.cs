using System;

namespace NorleTia
{
	/// <summary>
	/// Discrete-time implementation of a simple first order low pass filter for exponential smoothing
	/// </summary>
	public sealed class LowPassFilter
	{
		public LowPassFilter(float initialState, float coefficient)
		{
			if (coefficient < 0f) throw new ArgumentOutOfRangeException("Coefficient must be in range 0..1");
			if (coefficient > 1f) throw new ArgumentOutOfRangeException("Coefficient must be in range 0..1");

			_coefficient = coefficient;
			_state = initialState;
		}

		/// <summary>
		/// Replaces the history, so the next output starts from this value without easing.
		/// </summary>
		public void SetState(float value)
		{
			_state = value;
		}

		public float GetFilteredValue(float value)
		{
			// For example, coefficient 0.8, state 10, input 20 gives 10*0.8 + 20*0.2 = 12. A
			// higher coefficient smooths more.
			return _state = _state * _coefficient + value * (1f - _coefficient);
		}

		private float _state;
		private readonly float _coefficient;
	}
}
