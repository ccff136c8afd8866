/*
 * Shows the end-of-battle result with win or lose views, the cup change, arena progress bars and
 * the chest reward. Show validates the info and passes WinManager a WindowInfo that pairs it with
 * an accept callback. Each close path stores that callback in _onCloseAction, so it fires only
 * after the close animation finishes. For a non-final arena, the progress bars animate from the
 * old fraction to the new one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Audio;
using NorleTia;
using NorleTia.Analytics;
using NorleTia.Audio;
using NorleTia.WinSystem;
using JetBrains.Annotations;

using UI.Common;
using UI.Helpers;

using UnityEngine;

using UI.Windows.Match3.Wnd.WinLooseBattle;
using UI.Windows.Common;

namespace UI.Windows.Match3.Wnd.WinLooseBattle
{
	public class WndWinLooseBattle : Window
	{
		public ChestRarityView[] ChestRarities;

		public UITable[] tabelsExecute;
		public MultiLabelText Cups;
		public MultiLabelText CupsAdded;

		public MultiLabelText CurrentArenaName;
		public UILabel chestTitle;

		public GameObject[] LooseGameObjects;

		public GameObject[] WinGameObjects;

		public GameObject NotAvailableView;

		public GameObject ChestInfo;

		public UIProgressBar[] newValuesProgressBars;
		public UIProgressBar[] oldValuesProgressBars;
		
		private Action							_onCloseAction;

		private WindowInfo                      _windowInfo;
		/// <summary>
		/// The first OK or Get press sets this, so repeated presses in the same showing do nothing;
		/// onShow clears it.
		/// </summary>
		private bool                             _lockButtons;
		
		// Window Api
		protected override EWindowType			WindowType		{ get { return EWindowType.WinLooseBattle; } }

		public bool loadSceneOnClose { get; set; }

		public static void Show( [NotNull] WinLooseBattleInfo windowInfo, Action onAccept )
		{
			if ( windowInfo == null ) throw new ArgumentNullException( "windowInfo" );
			windowInfo.Validate();
			
			WinManager.instance.ShowWindow( new WindowInfo( windowInfo, onAccept ) );
		}
		
		// Unity message
		[UsedImplicitly]
		public void OnOkButtonPressed()
		{
			if ( _lockButtons ) return;
			_lockButtons = true;
			_onCloseAction = _windowInfo.OnAccept;
			Close();
		}

		[UsedImplicitly]
		public void OnGetButtonPressed()
		{
			if ( _lockButtons ) return;
			_lockButtons = true;
			_onCloseAction = _windowInfo.OnAccept;
			Close();
		}

		public override void TryClose()
		{
			// Closes started here also run the accept callback after the close animation.
			_onCloseAction = _windowInfo.OnAccept;
			base.TryClose();
		}

		protected override void OnCloseAnimFinished()
		{
			base.OnCloseAnimFinished();
			
			_onCloseAction.Fire();
		}

		// Internal
		protected override void onShow( BaseWindowInfo info )
		{
			M3AudioController.musicChannel.FadeToVolume( 0.3f, 0f );

			_lockButtons = false;
			foreach (var table in tabelsExecute)
			{
				table.repositionNow = true;
			}
			
			// Direct cast: info must be this class's nested WindowInfo, which only Show creates.
			this._windowInfo = (WindowInfo)info;
			SetupData( this._windowInfo.info );

			// base.onShow runs after SetupData, so _windowOpenSound and the views are already set
			// when it runs.
			base.onShow(info);
		}

		protected override void OnClose()
		{
			base.OnClose();
			
			M3AudioController.musicChannel.FadeToVolume( 0.3f, 0.25f );
		}

		void SetupData(WinLooseBattleInfo windowInfo)
		{			
			WinGameObjects.ForEach(g => g.SetActive(windowInfo.IsVictory));
			LooseGameObjects.ForEach(g => g.SetActive(!windowInfo.IsVictory));
			
			_windowOpenSound = windowInfo.IsVictory ? EAudioEventTag.Window_YouWonPopup : EAudioEventTag.Window_YouLosePopup;

			CurrentArenaName.text = windowInfo.CurrentArenaName;

			// The format sections give gains and losses a sign and leave zero unsigned: 5 gives
			// "+5", -3 gives "-3" and 0 gives "0".
			CupsAdded.text =  windowInfo.CupsEarned.ToString("+0;-0;0");
			var startCups = windowInfo.Cups;
			// Analytics events fire when the starting cup count is exactly 20 or 50.
			switch (windowInfo.Cups)
			{
				case 20:
					TrackGameEvent.LogTutorialComplete();
					break;
				case 50:
					TrackGameEvent.LogSecondSession();
					break;
			}
			
			if (windowInfo.IsLastArena)
			{
				Cups.text = ( windowInfo.cupsCurrentArena + startCups + windowInfo.CupsEarned ).ToString();
				// At the last arena the text is the plain total, the old bars are full and the new
				// bars are empty.
				SetProgresses(oldValuesProgressBars, 1);
				SetProgresses(newValuesProgressBars, 0);
			}
			else
			{
				// Fractions are taken over the current arena's span. Example: cupsCurrentArena
				// 100, needed 200, start 40 and earned 10 give "150/200", old 40/100 = 0.4 and new
				// 50/100 = 0.5. Clamp01 keeps losses below the arena start and overshoot within 0
				// to 1.
				Cups.text = $"{ windowInfo.cupsCurrentArena + startCups + windowInfo.CupsEarned }/{ windowInfo.CupsNeededToNextArena }";
				var newValue = ( startCups + windowInfo.CupsEarned ) / (float) ( windowInfo.CupsNeededToNextArena - windowInfo.cupsCurrentArena );
				newValue = Mathf.Clamp01(newValue);
				var oldValue = (float) startCups / ( windowInfo.CupsNeededToNextArena - windowInfo.cupsCurrentArena );
				oldValue = Mathf.Clamp01(oldValue);
				
				SetProgresses(oldValuesProgressBars, oldValue);
				// Both bar sets start at the old value; the coroutine then moves only the new
				// bars.
				SetProgresses(newValuesProgressBars, oldValue);
				
				StartCoroutine(AnimateProgress( oldValue, newValue, 1 ));
			}
			
			ChestVisualTypes chestRarity = windowInfo.IsChestSlotsNotAvailable ? ChestVisualTypes.None : windowInfo.ChestVisualType;

			// An empty title keeps whatever text the label already has.
			if (!string.IsNullOrEmpty(windowInfo.chestTitle)) {
				chestTitle.text = windowInfo.chestTitle;
			}
			
			ChestRarities.ForEach(x => x.Setup(chestRarity));
			
			// Chest info shows only on a win with a free slot, and the not-available view only on
			// a win without one; on a loss both are hidden.
			ChestInfo.SetActive(windowInfo.IsVictory && !windowInfo.IsChestSlotsNotAvailable);
			NotAvailableView.SetActive(windowInfo.IsVictory && windowInfo.IsChestSlotsNotAvailable);
		}

		private IEnumerator AnimateProgress(float fromValue, float toValue, float duration)
		{
			// Waits one second, then interpolates linearly by elapsed time for duration seconds,
			// and finishes with an exact write of toValue.
			yield return new WaitForSeconds(1);
			var startTime = Time.time;
			var currentValue = fromValue;

			while (Time.time - startTime < duration)
			{
				SetProgresses(newValuesProgressBars, currentValue);
				currentValue = fromValue + (toValue - fromValue) * (Time.time - startTime) / duration;
				yield return new WaitForEndOfFrame();
			}
			
			SetProgresses(newValuesProgressBars, toValue);
		}
		private void SetProgresses(UIProgressBar[] bars, float value)
		{
			foreach (var progressBar in bars)
			{
				progressBar.value = value;
			}
		}

		// Nested
		private class WindowInfo : BaseWindowInfo
		{
			private readonly Action					_onAccept;

			public WinLooseBattleInfo				info				{ get; private set; }

			public override WindowType				windowType			{ get { return (M3WindowType)EWindowType.WinLooseBattle; } }
			public override bool					isUrgent			{ get { return true; } }

			protected override bool					isSingle			{ get { return true; } }

			public WindowInfo( WinLooseBattleInfo info, Action onAccept )
			{
				this.info = info;

				_onAccept = onAccept;
			}
			
			public void OnAccept()
			{
				_onAccept.Fire();
			}

		}
	}
}
