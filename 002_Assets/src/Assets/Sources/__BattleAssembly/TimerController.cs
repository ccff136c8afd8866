/*
 * Drives the on-screen turn timer during a battle, using the timer data that arrives through the
 * battle handler callbacks. OnBattleRequest stores the model and the battle context and disables
 * timers. OnTimers takes the local user's timer if it is running, otherwise the opponent's, and
 * restarts the view with a countdown. When that countdown runs out, it calls into the unit or
 * match-3 component. Only one countdown runs at a time, because every start goes through
 * InterruptTimersAndHideView, which stops all coroutines on this component. OnTimers also opens or
 * closes the are-you-here window based on the user's timer.
 */
using System;
using System.Collections;
using System.Linq;
using NorleTia;
using NorleTia.WinSystem;
using M3.Animations;
using Model;
using UI.Windows.Match3;
using UI.Battle.Timer;
using UnityEngine;

namespace Battle
{
	public class TimerController : BattleHandler
	{
		[SerializeField]
		public UI.Battle.BattleModelEventsHandler _battleComponent;
		[SerializeField]
		public Match3.BattleMatch3Component _match3Component;
		[SerializeField]
		public UI.Battle.Timer.TimerAggregator _view;

		private IGameModel _model;
		private IBattleContext _request;
		/// <summary>
		/// Turned on by OnTimers when either player's timer is running; StartBotM3Timer does
		/// nothing until then.
		/// </summary>
		private bool _timersEnabled;

		/// <summary>
		/// Length in seconds of the countdown shown for the bot's match-3 turn.
		/// </summary>
		private const float BOT_M3_TURN_TIME = 15;

		public override void OnBattleRequest(IGameModel model, IBattleContext request)
		{
			base.OnBattleRequest(model, request);

			_model = model;
			_request = request;
			_timersEnabled = false;
		}

		public override void Reset()
		{
			_model = null;
			_request = null;

			InterruptTimersAndHideView();
		}

		public override void OnTimers(ITimerInfo timerInfo, ICompositeOfAnimations animations)
		{
			base.OnTimers(timerInfo, animations);

			// First throws if no timer matches, so the list must hold the local user's timer and
			// at least one other. _model must already have been set by OnBattleRequest.
			var userTimer = timerInfo.timers.First(x => x.userId == _model.userInfo.userId);
			var opponentTimer = timerInfo.timers.First(x => x.userId != _model.userInfo.userId);

			SetupUserPresentWnd(userTimer);

			// The user's running timer has priority; the opponent's timer is shown only while the
			// user's is disabled.
			if (userTimer.state != TimerState.Disabled)
			{
				_timersEnabled = true;
				ProcessUserTimer(userTimer);
			}
			else if (opponentTimer.state != TimerState.Disabled)
			{
				_timersEnabled = true;
				ProcessUserTimer(opponentTimer);
			}
			else
			{
				// Оба игрока неактивны - останавливаем таймер
				InterruptTimersAndHideView();
			}
		}

		public void StartBotM3Timer()
		{
			if (!_timersEnabled) { return; }

			InterruptTimersAndHideView();
			_view.Show(TimerState.Match3);
			_view.SetValue(0f, BOT_M3_TURN_TIME);
			// The end action is empty, so this countdown never ends the bot's turn; it is only
			// shown.
			StartCoroutine(TimerRoutine(BOT_M3_TURN_TIME, BOT_M3_TURN_TIME, () => { }));
		}

		public void StopAndHideBotM3Timer()
		{
			InterruptTimersAndHideView();
		}

		private void SetupUserPresentWnd(IUserTimerInfo userTimer)
		{
			// A sped-up timer asks the user to confirm they are present; the confirmation is sent
			// through the battle context.
			if (userTimer.isSpeedUp)
			{
				WinManager.instance.ShowWindow(new WndAreYouHereInfo(OnUserPressedIAmHere));
			}
			else if (WinManager.instance.IsWindowOpened((M3WindowType)EWindowType.AreYouHere))
			{
				WinManager.instance.CloseWindow((M3WindowType)EWindowType.AreYouHere);
			}
		}

		private void OnUserPressedIAmHere()
		{
			// The context is null after Reset; in that case the press is ignored.
			if (_request != null)
			{
				_request.SendUserIsActive();
			}
		}

		/// <summary>
		/// Inspector button that runs a 5 second match-3 countdown ending with Reset.
		/// </summary>
		[InspectorButton, JetBrains.Annotations.UsedImplicitly]
		void TestTimer()
		{
			InterruptTimersAndHideView();
			_view.Show(TimerState.Match3);
			_view.SetValue(0f, 5.0f);
			StartCoroutine(TimerRoutine(5.0f, 5.0f, Reset));
		}

		private void StartTimer(IUserTimerInfo timerInfo, Action onEnd)
		{
			// Stopping first keeps an older countdown from firing its end action after this one
			// has started.
			InterruptTimersAndHideView();
			_view.Show(timerInfo.state);
			// The bar starts empty with the remaining seconds shown; TimerRoutine sets the real
			// progress on its first step.
			_view.SetValue(0f, timerInfo.remaining);
			StartCoroutine(TimerRoutine(timerInfo.totalDuration, timerInfo.remaining, onEnd));
		}

		private void InterruptTimersAndHideView()
		{
			_view.Hide();
			// Stops every coroutine on this component, not only the timer ones.
			StopAllCoroutines();
		}

		private void ProcessUserTimer(IUserTimerInfo userTimer)
		{
			// Units ends the user's turn in the battle component, Match3 ends the match-3 turn,
			// and any other state throws.
			switch (userTimer.state)
			{
				case TimerState.Disabled:
					InterruptTimersAndHideView();
					if (WinManager.instance.IsWindowOpened((M3WindowType)EWindowType.AreYouHere))
					{
						WinManager.instance.CloseWindow((M3WindowType)EWindowType.AreYouHere);
					}
					break;

				case TimerState.Units:
					StartTimer(userTimer, _battleComponent.OnUserTurnTimeElapsed);
					break;

				case TimerState.Match3:
					StartTimer(userTimer, _match3Component.OnM3TurnTimerElapsed);
					break;

				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Counts against Time.time, so a timer that is already partly used starts at the right
		/// point. Example: duration 30 and remaining 10 at Time.time 100 give elapsed 20, startTime
		/// 80 and endTime 110; at that moment progress is 20/30 and the view shows 10 seconds left.
		/// </summary>
		private IEnumerator TimerRoutine(float duration, float remaining, Action onEnd)
		{
			float elapsed = duration - remaining;

			float now = Time.time;
			float startTime = now - elapsed;
			float endTime = startTime + duration;

			while (endTime > Time.time)
			{
				var progress = (Time.time - startTime) / duration;

				// If remaining exceeds duration, progress starts below 0 and the loop ends at
				// once. A negative remaining skips the loop, since endTime is already past. In
				// both cases the view hides and onEnd runs.
				if (progress < 0f || 1f < progress)
				{
					break;
				}

				_view.SetValue(progress, duration * (1f - progress));

				yield return null;
			}

			// Reached on normal expiry or an early break; a coroutine stopped by StopAllCoroutines
			// never gets here, so interrupted timers do not fire onEnd.
			_view.Hide();
			onEnd.Fire();
		}
	}
}
