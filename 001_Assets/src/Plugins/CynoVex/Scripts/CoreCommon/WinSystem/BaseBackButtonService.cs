/*
 * Each frame, an Escape press, which Unity also reports for the Android back button, is offered to
 * the window manager first. If the press is unhandled and a subclass allows quitting, a second
 * press within half a second quits the app. If that half second passes without one, the subclass
 * is asked to hint at tapping twice. OnUpdate runs every frame afterwards.
 */
using UnityEngine;
using System;

namespace NorleTia.WinSystem
{
	public class BaseBackButtonService : MonoBehaviour
	{
		static readonly TimeSpan DoubleTapSpan = TimeSpan.FromSeconds(0.5);
		private DateTime _lastStamp;
		private bool _waitingSecondTap;

		protected void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				if (HandlePress() == false)
				{
					if (allowAppQuit)
					{
						var t = DateTime.UtcNow;
						// _lastStamp starts at DateTime.MinValue, so the first press never quits.
						if ((t - _lastStamp) <= DoubleTapSpan)
						{
							_waitingSecondTap = false;
							Debug.Log("[BaseBackButtonService] Application.Quit()");
							Application.Quit();
						}
						else
						{
							_waitingSecondTap = true;
							_lastStamp = t;
						}
					}
				}
			}
			else if (_waitingSecondTap)
			{
				// Fires once for each missed double press, after the 0.5 s has passed rather than
				// at the first press.
				if ((DateTime.UtcNow - _lastStamp) > DoubleTapSpan)
				{
					_waitingSecondTap = false;
					OnHintTapTwiceToQuit();
				}
			}
			OnUpdate();
		}

		virtual protected bool HandlePress()
		{
			var wm = WinManager.instance;
			return wm.HandleBackButtonAction();
		}

		virtual protected bool allowAppQuit
		{
			get { return false; }
		}

		virtual protected void OnHintTapTwiceToQuit()
		{
		}

		virtual protected void OnUpdate()
		{
		}
	}
}
