/*
 * Fans each request-state callback out to every registered listener, in registration order, so one
 * IRequestStateListener can stand for many.
 */
using System;
using System.Collections.Generic;

namespace NorleTia.Network
{
	public class RequestStateListenerContainer : IRequestStateListener
	{
		private readonly List<IRequestStateListener> _stateListeners = new List<IRequestStateListener>();
	
		/// <summary>
		/// Duplicates are not checked: a listener added twice is called twice, and RemoveListener
		/// removes only one occurrence.
		/// </summary>
		public void AddListener(IRequestStateListener listener)
		{
			_stateListeners.Add(listener);
		}
	
		public void RemoveListener(IRequestStateListener listener)
		{
			_stateListeners.Remove(listener);
		}
	
		protected void ForEachListener(System.Action<IRequestStateListener> action)
		{
			// Indexes over the live list and rereads Count on each pass. A listener added during a
			// callback is therefore called in the same pass, while one removed before the current
			// index shifts the others and causes the next one to be skipped.
			for (var i = 0; i < _stateListeners.Count; i++)
				action(_stateListeners[i]);
		}
		
		public void OnBeginRequest(string tag)
		{
			ForEachListener(x => x.OnBeginRequest(tag));
		}

		public void OnEndRequest(string tag, string errorOrNull)
		{
			ForEachListener(x => x.OnEndRequest(tag, errorOrNull));
		}

		public void OnFatalError(string error)
		{
			ForEachListener(x => x.OnFatalError(error));
		}

		public void OnWaitForInternet()
		{
			ForEachListener(x => x.OnWaitForInternet());
		}

		public void OnWaitForInternetStop()
		{
			ForEachListener(x => x.OnWaitForInternetStop());
		}

		public void OnRequestProgress(string tag, float progress)
		{
			ForEachListener(x => x.OnRequestProgress(tag, progress));
		}
	}
}
