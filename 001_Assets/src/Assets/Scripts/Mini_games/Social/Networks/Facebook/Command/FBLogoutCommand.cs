/*
 * Logs out of Facebook and completes only after FB.IsLoggedIn turns false, which a coroutine
 * checks once per frame. OnClear stops the coroutine if it is still running.
 */
using System;
using System.Collections;
using Facebook.Unity;
using UnityEngine;

namespace NorleTia.Social.FacebookNS
{
	public class FBLogoutCommand : SNBaseCommand
	{
		private Action _onComplete;
		
		private Coroutine _updateCoroutine;

		public FBLogoutCommand (Action onComplete)
		{
			_onComplete = onComplete;
		}

		public override void Run ()
		{
			FB.LogOut ();
			
			_updateCoroutine = CoroutineHelper.Start (OnUpdate ());
		}

		protected override void OnClear ()
		{
			_onComplete = null;

			if (_updateCoroutine != null) {
				CoroutineHelper.Stop (_updateCoroutine);
			}
		}

		protected override void OnComplete ()
		{
			_onComplete ();
		}

		private IEnumerator OnUpdate ()
		{
			while (FB.IsLoggedIn) {
				yield return null;
			}
			
			// Cleared first so that a later OnClear finds no running coroutine to stop.
			_updateCoroutine = null;
			
			CallComplete ();
		}
	}
}
