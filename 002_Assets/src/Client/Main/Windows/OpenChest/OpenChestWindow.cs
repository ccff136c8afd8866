/*
 * Window that plays a chest opening, reveals the chest's rewards one per tap, then lays them all
 * out in a grid. onShow subscribes ShowContent to the window info's content event. ShowContent
 * does its work only after both ChestShowHandler has run and chestInfo is present, whichever of
 * the two happens last, and it builds one ChestRewardView. After that, OnTap steps through the
 * rewards using that view's isShown flag and a countdown, and finally switches to grid mode.
 * GetReward runs the info's callback once and then closes the window.
 */
using System;
using System.Collections.Generic;
using NorleTia;
using NorleTia.WinSystem;
using Components;
using JetBrains.Annotations;
using Model;
using Model.Impl.Chest;
using UI.Battle;
using UI.Common;
using UI.Windows.Match3.Wnd.WinLooseBattle;
using UnityEngine;

namespace UI.Windows.Match3.Wnd.OpenChest
{
	public class OpenChestWindow : Window
	{
		private const string ITEM_TYPE_KEY = "itemType";
		private const string CHEST_TYPE_KEY = "chestType";

		/// <summary>
		/// These item type values match the ones used by ChestRewardView, with gold as 0.
		/// </summary>
		private const int GOLD_REWARD_TYPE = 0;
		private const int KNIGHTS_REWARD_TYPE = 1;
		private const int ACADEMY_REWARD_TYPE = 2;

		private const string RESET_TRIGGER = "reset";
		private const string CHEST_TAP_TRIGGER = "chestTap";
		private const string CHEST_OPEN_TRIGGER = "chestOpen";
		private const string CHEST_CLOSE_TRIGGER = "chestOuter";

		[SerializeField]
		protected Animator _animator = null;

		[SerializeField]
		protected UILabel _counterLabel = null;
		[SerializeField]
		protected Transform _rewardPlaceholder = null;

		[SerializeField]
		protected ChestRewardView _rewardView = null;

		[SerializeField]
		protected List<GameObject> _placeholdersList = null;

		/// <summary>
		/// Number of rewards still to come after the one on screen. It is also the text shown in
		/// _counterLabel.
		/// </summary>
		private int _counter;
		private bool _isShown;
		private bool _isOpened;
		private bool _prizeGridMode;
		private int _currentChestContentId;
		private ChestContent[] _chestContent;
		private OpenChestWindowInfo _windowInfo;
		private ChestRewardView _rewardViewInstance;
		/// <summary>
		/// Set by GetReward so that repeated presses run the callback only once. It is cleared
		/// again in onShow.
		/// </summary>
		private bool _lockButtons;

		protected override EWindowType WindowType
		{
			get { return EWindowType.OpenChest; }
		}

		protected override void onShow(BaseWindowInfo info)
		{
			_lockButtons = false;
			_windowInfo = (OpenChestWindowInfo)info;
			// Content may also arrive before this subscription exists. In that case chestInfo is
			// already set, and ChestShowHandler picks it up.
			_windowInfo.OnChestInfoRecieved += ShowContent;
			Show(_windowInfo.chestType);
			base.onShow(info);
		}

		protected override void OnClose()
		{
			// ShowContent may already have unsubscribed itself. Removing a handler that is not
			// attached has no effect.
			_windowInfo.OnChestInfoRecieved -= ShowContent;
			_animator.SetTrigger(RESET_TRIGGER);
			_rewardPlaceholder.ClearChildren();
			_rewardViewInstance = null;
			_isOpened = false;
			_isShown = false;
			base.OnClose();
		}

		[UsedImplicitly]
		public void GetReward()
		{
			if (_lockButtons)
			{
				return;
			}

			_lockButtons = true;
			_windowInfo.GetContent();
			Close();
		}

		[UsedImplicitly]
		protected void ChestShowHandler()
		{
			_isShown = true;
			ShowContent();
		}

		private void Show(ChestVisualTypes chestType)
		{
			_isOpened = false;
			_prizeGridMode = false;
			_animator.SetInteger(CHEST_TYPE_KEY, (int)chestType);
		}

		private void ShowContent()
		{
			// Runs at most once per showing, because after the first pass _rewardViewInstance is
			// no longer null.
			if (_isShown && _windowInfo.chestInfo != null && _rewardViewInstance == null)
			{
				_windowInfo.OnChestInfoRecieved -= ShowContent;
				_isOpened = true;
				_currentChestContentId = 0;
				_chestContent = _windowInfo.chestInfo.Contents;
				// Six rewards give a counter of 5, so the label counts the rewards left after the
				// first.
				_counter = _chestContent.Length - 1;
				_counterLabel.text = _counter.ToString();
				_rewardPlaceholder.ClearChildren();
				_rewardViewInstance = _rewardPlaceholder.AddChildSimple(_rewardView, true, true);
				ShowItem(_chestContent[_currentChestContentId]);
				_animator.SetTrigger(CHEST_OPEN_TRIGGER);
			}
		}

		[UsedImplicitly]
		public void OnTap()
		{
			if (_isOpened && !_prizeGridMode)
			{
				// Tracing the branches: while a reveal is in progress, the tap completes it. Once
				// it is shown and rewards remain, the tap advances to the next one. When the
				// counter is 0 and the last reward is shown, the tap builds the grid.
				if (_counter > 0 || !_rewardViewInstance.isShown)
				{
					if (_rewardViewInstance.isShown)
					{
						// The index is incremented before ShowItem runs, because ShowItem reads
						// _chestContent at _currentChestContentId.
						ShowItem(_chestContent[++_currentChestContentId]);
						_counterLabel.text = (--_counter).ToString();
						_animator.SetTrigger(CHEST_TAP_TRIGGER);
					}
					else
					{
						_rewardViewInstance.OnTap();
					}
				}
				else
				{
					_prizeGridMode = true;
					_rewardViewInstance.Reset();
					_animator.SetTrigger(CHEST_CLOSE_TRIGGER);
					BuildPrizeGrid();
				}
			}
		}

		private void ShowItem(ChestContent contentItem)
		{
			// The nested conditional works like this: a card gives its faction type, and anything
			// else gives GOLD_REWARD_TYPE.
			_animator.SetInteger(ITEM_TYPE_KEY, contentItem.isCard ?
				contentItem.Card.factionId.GetFactionById() == EFaction.Knights ? KNIGHTS_REWARD_TYPE : ACADEMY_REWARD_TYPE : 
				GOLD_REWARD_TYPE);
			if (contentItem.isCard)
			{
				var cont = _chestContent[_currentChestContentId];
				var card = new Battle.UnitCardData(cont.Card)
				{
					amount = cont.Count,
					newMarkerOn = cont.isNovelty
				};
				_rewardViewInstance.ShowCard(card);
			}
			else
			{
				_rewardViewInstance.ShowMoney(contentItem.Count);
			}
		}

		/// <summary>
		/// Intentionally empty, so this window closes only through GetReward.
		/// </summary>
		public override void TryClose()
		{
		}

		private void BuildPrizeGrid()
		{
			for (int i = 0; i < _placeholdersList.Count; i++)
			{
				// Activates only the placeholder whose index equals the item count minus one. For
				// 6 items that is placeholder 5, which needs at least 6 child slots.
				_placeholdersList[i].SetActive(i == (_chestContent.Length - 1));
				if (i == (_chestContent.Length - 1))
				{
					var childrens = _placeholdersList[i].transform.GetChildren(false);
					for (int j = 0; j < _chestContent.Length; j++)
					{
						// Each slot is cleared and gets a fresh reward view in its idle state.
						childrens[j].ClearChildren();
						var item = childrens[j].AddChildSimple(_rewardView, true, true);
						if (_chestContent[j].isCard)
						{
							var cont = _chestContent[j];
							var card = new Battle.UnitCardData(cont.Card)
							{
								amount = cont.Count,
								newMarkerOn = cont.isNovelty
							};
							item.SetIdleStateCard(card);
						}
						else
						{
							item.SetIdleStateMoney(_chestContent[j].Count);
						}
					}
				}
			}
		}

		public static void ShowChestWindowForNonCurrentDeck([NotNull] IGameModel model, ChestVisualTypes chestVisualType,
			Action onWindowClosed = null, bool markAllCardsAsNew = true, [NotNull] string chestTitle = "")
		{
			if (model == null)
				throw new ArgumentNullException("model");
			if (chestTitle == null)
				throw new ArgumentNullException("chestTitle");
			// The window is shown first and the content is supplied afterwards. The guards in
			// ShowContent handle either order of arrival.
			var winInfo = new OpenChestWindowInfo(chestVisualType);
			Singleton<WinManager>.instance.ShowWindow(winInfo);
			winInfo.OnChestContentRecieved(OpenChestInfo.BuildOpenChestInfoForNonCurrentDeck(model, chestVisualType, markAllCardsAsNew, chestTitle), onWindowClosed);
		}
	}
}
