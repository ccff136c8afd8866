/*
 * Relays app pause events from EventDispatcher to Paused subscribers, subscribing when the
 * singleton is constructed, and reports quitting as Paused(true).
 */
using System;
using UnityEngine;

namespace NorleTia.Utils
{
	public class AppPauseEventService : Singleton<AppPauseEventService>
	{
		public event Action<bool> Paused;

		public AppPauseEventService() {
			EventDispatcher.instance.OnAppPaused += OnPause;
			EventDispatcher.instance.OnAppQuit += OnAppQuit;
		}

		private void OnAppQuit() {
			OnPause(true);
		}

		private void OnPause(bool paused) {
			Paused.Fire(paused);
		}

		private void OnBlurred() {
			Paused.Fire(true);
		}

		private void OnFocused() {
			Paused.Fire(false);
		}
	}
}
