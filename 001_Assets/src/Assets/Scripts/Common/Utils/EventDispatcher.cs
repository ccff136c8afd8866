/*
 * Lifts Unity's frame and application lifecycle callbacks into C# events on one scene-wide object.
 * It also runs queued actions once on the next Update, before the OnUpdate subscribers.
 */
using System;
using System.Collections.Generic;

namespace NorleTia
{
	public class EventDispatcher : SingletonBehaviour<EventDispatcher>
	{
		private readonly List<Action> _singleCalls = new List<Action>();

		public event Action OnUpdate;
		public event Action OnLateUpdate;
		public event Action<bool> OnAppPaused;
		public event Action OnAppQuit;

		/// <summary>
		/// Calls the action once, in the next Update.
		/// </summary>
		public void AddSingleCall(Action action)
		{
			// The lock lets actions be queued from other threads, and Update takes the same lock.
			lock (_singleCalls)
			{
				_singleCalls.Add(action);
			}
		}

		private void Update()
		{
			Action[] calls;
			lock (_singleCalls)
			{
				// The queue is copied and cleared under the lock and run outside it. An action
				// that queues another call therefore lands in the next frame, and other threads
				// are not blocked while actions run.
				calls = _singleCalls.ToArray();
				_singleCalls.Clear();
			}
			foreach (var call in calls)
			{
				call();
			}
			OnUpdate.Fire();
		}

		private void LateUpdate()
		{
			OnLateUpdate.Fire();
		}

		private void OnApplicationPause(bool paused)
		{
			OnAppPaused.Fire(paused);
		}

		private void OnApplicationQuit()
		{
			OnAppQuit.Fire();
		}
	}
}
