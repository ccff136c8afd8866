// Stand-in for Unity's UnityEvent and UnityEvent<T0> (engine not available here): listeners added in code only,
// called in the order they were added; there are no listeners set up in the inspector.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		readonly List<UnityAction> _listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { _listeners.Add(call); }
		public void RemoveListener(UnityAction call) { _listeners.Remove(call); }

		/// <summary>Calls every listener; one added or removed during the call takes effect from the next call.</summary>
		public void Invoke()
		{
			foreach (UnityAction call in _listeners.ToArray()) call();
		}
	}

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { _listeners.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { _listeners.Remove(call); }

		/// <summary>Calls every listener; one added or removed during the call takes effect from the next call.</summary>
		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in _listeners.ToArray()) call(arg0);
		}
	}
}
