/*
 * Drives the collection window's header: a drop-down that slides to one of two positions to show
 * either rarity/mana check boxes or a text search box, plus faction arrows and a craft-count
 * marker. Set must run first, because it stores the collection, the deck info and the shared
 * ItemsFilter. Every toggle and search edit changes that filter in place. Each filter change goes
 * through ApplyFilterToWindow, which raises onFilter with the same filter object and then
 * refreshes the marker. The faction arrows only raise onFactionSwitch with the new faction id.
 */
using System;
using System.Collections.Generic;
using NorleTia.WinSystem;
using JetBrains.Annotations;
using Model;
using UI.Components;
using UI.Windows.Match3.Deck;
using UnityEngine;

namespace UI.Collection
{
	public class CollectionWindowGUI : MonoBehaviour
	{
		/// <summary>
		/// Drop-down tween targets: the search box slides to textSearchTweenPos and the rarity/mana
		/// panel to filterTweenPos.
		/// </summary>
		public Vector3 textSearchTweenPos = new Vector3(0f, 122f, 0f);
		public Vector3 filterTweenPos = new Vector3(0f, 2f, 0f);
		public TweenPosition dropDownTweener;
		public GameObject textSearchContainer;
		public GameObject rarityContainer;
		public GameObject manaContainer;
		public UIInput searchInput;
		public UIGrid dropDownTable;
		public List<UIToggle> rarityCheckBoxes;
		public List<UIToggle> manaCheckBoxes;
		public GameObject craftMarkerContainer;
		public UILabel craftMarkerValue;
		/// <summary>
		/// Index into catalog.factions, not a faction id; the arrow methods wrap it around that
		/// array.
		/// </summary>
		private int _currentFractionIdIndex;
		private ItemsFilter _currentFilter;
		private User.UserCollectionInfo _collectionInfo;
		private bool _filterShown;
		private bool _searchShown;
		private User.UserDeckInfo _userDeckInfo;
		private Action _decksLoadedCallback;

		public void Set(User.UserCollectionInfo collectionInfo, User.UserDeckInfo deckInfo, ItemsFilter filter)
		{
			_userDeckInfo = deckInfo;
			_collectionInfo = collectionInfo;
			_currentFilter = filter;
			_currentFractionIdIndex = collectionInfo.catalog.GetFactionIndexById(filter.fractionId);
			// NGUI finds OnInput by its method name, so renaming that method breaks this hook; the
			// Contains check keeps repeated Set calls from registering it twice.
			EventDelegate inputEvent = new EventDelegate(this, "OnInput");
			if (!searchInput.onChange.Contains(inputEvent))
			{
				searchInput.onChange.Add(inputEvent);
			}
			UpdateMarkersAndTitle();
		}

		private void UpdateMarkersAndTitle()
		{
			int currentFactionId = _collectionInfo.catalog.factions[_currentFractionIdIndex].id;
			int countOfNewCards = _collectionInfo.GetNewCount(currentFactionId);
			int countOfCardsForCraft = _collectionInfo.GetCraftCount(currentFactionId);
			craftMarkerValue.text = countOfCardsForCraft.ToString();
			// The marker shows only when there are no new cards and at least one card can be
			// crafted: new 0 and craft 3 shows "3", new 2 and craft 3 hides it. The label text is
			// updated even while the marker is hidden.
			craftMarkerContainer.SetActive(countOfNewCards <= 0 && countOfCardsForCraft > 0);
		}

		[UsedImplicitly]
		private void OnInput()
		{
			_currentFilter.searchString = searchInput.value;
			ApplyFilterToWindow();
		}

		/// <summary>
		/// A non-null argument replaces the stored filter; listeners always receive the stored one.
		/// </summary>
		private void ApplyFilterToWindow(ItemsFilter filter = null)
		{
			if (filter != null)
			{
				_currentFilter = filter;
			}
			if (onFilter != null)
			{
				onFilter(_currentFilter);
			}
			UpdateMarkersAndTitle();
		}

		[UsedImplicitly]
		public void ShowFilters()
		{
			if (_filterShown)
			{
				ClosePanel();
				return;
			}
			// Opening the filter panel clears the search text in both the input and the filter, so
			// rarity/mana filtering starts with no leftover search.
			searchInput.value = string.Empty;
			_currentFilter.searchString = string.Empty;
			ApplyFilterToWindow();
			rarityContainer.SetActive(true);
			manaContainer.SetActive(true);
			textSearchContainer.SetActive(false);
			dropDownTable.repositionNow = true;
			dropDownTweener.to = filterTweenPos;
			if (!_filterShown)
			{
				dropDownTweener.Play(true);
			}
			_searchShown = false;
			_filterShown = true;
		}

		[UsedImplicitly]
		public void ShowSearch()
		{
			// Pressing Search a second time closes the drop-down and empties the input box.
			if (_searchShown)
			{
				ClosePanel();
				searchInput.value = string.Empty;
				return;
			}
			rarityContainer.SetActive(false);
			manaContainer.SetActive(false);
			textSearchContainer.SetActive(true);
			dropDownTable.repositionNow = true;
			dropDownTweener.to = textSearchTweenPos;
			if (_filterShown)
			{
				_searchShown = false;
			}
			if (!_searchShown)
			{
				dropDownTweener.Play(true);
			}
			_searchShown = true;
			_filterShown = false;
		}

		public event Action<ItemsFilter> onFilter;

		public event Action<int> onFactionSwitch;

		/// <summary>
		/// Runs once: it detaches itself and HideBlackout from the deck info before opening the
		/// deck editor, then fires and clears the pending callback.
		/// </summary>
		private void ShowDeckHandler()
		{
			if (_userDeckInfo != null)
			{
				_userDeckInfo.OnError -= HideBlackout;
				_userDeckInfo.OnUpdate -= ShowDeckHandler;
				var winInfo = new DeckEditionWindowInfo(_userDeckInfo, null, null, false);
				Singleton<WinManager>.instance.ShowWindow(winInfo);
			}
			_decksLoadedCallback.Fire();
			_decksLoadedCallback = null;
		}

		/// <summary>
		/// The error path of ShowDeckHandler: it fires the pending callback at most once and
		/// detaches both handlers.
		/// </summary>
		private void HideBlackout()
		{
			if (_decksLoadedCallback != null)
			{
				_decksLoadedCallback.Fire();
				_decksLoadedCallback = null;
			}
			if (_userDeckInfo != null)
			{
				_userDeckInfo.OnUpdate -= ShowDeckHandler;
				_userDeckInfo.OnError -= HideBlackout;
			}
		}

		private void ClosePanel()
		{
			_filterShown = false;
			_searchShown = false;
			// Playing the tween backwards returns the drop-down to its closed position.
			dropDownTweener.Play(false);
		}

		private void OnDestroy()
		{
			if (_userDeckInfo != null)
			{
				_userDeckInfo.OnUpdate -= ShowDeckHandler;
			}
		}

		[UsedImplicitly]
		public void FractionRight()
		{
			// Wraps forward: with 3 factions, index 2 becomes (2+1)%3 = 0. Listeners receive the
			// faction id, not the index.
			_currentFractionIdIndex = (_currentFractionIdIndex + 1) % _collectionInfo.catalog.factions.Length;
			onFactionSwitch.Fire(_collectionInfo.catalog.factions[_currentFractionIdIndex].id);
		}

		[UsedImplicitly]
		public void FractionLeft()
		{
			_currentFractionIdIndex--;
			// Wraps backward: index 0 becomes factions.Length - 1.
			if (_currentFractionIdIndex < 0)
			{
				_currentFractionIdIndex = _collectionInfo.catalog.factions.Length - 1;
			}
			onFactionSwitch.Fire(_collectionInfo.catalog.factions[_currentFractionIdIndex].id);
		}

		[UsedImplicitly]
		public void ToggleRarityCheckBox()
		{
			// Ignores toggles that fire before Set has supplied a filter.
			if (_currentFilter == null)
			{
				return;
			}
			// Rebuilds the whole rarity set from every box, so the box at list position i must
			// match ItemsFilter.Rarity value i.
			for (int num = 0; num < rarityCheckBoxes.Count; num++)
			{
				if (rarityCheckBoxes[num].value)
				{
					_currentFilter.AddRarityToFilter((ItemsFilter.Rarity)num);
				}
				else
				{
					_currentFilter.RemoveRarityFromFilter((ItemsFilter.Rarity)num);
				}
			}
			ApplyFilterToWindow();
		}

		[UsedImplicitly]
		public void ToggleManaCheckBox()
		{
			if (_currentFilter == null)
			{
				return;
			}
			for (int i = 0; i < manaCheckBoxes.Count; i++)
			{
				if (manaCheckBoxes[i].value)
				{
					// Box i stands for mana cost i+1, so the first box filters cost 1.
					_currentFilter.AddManaToFilter(i + 1);
				}
				else
				{
					_currentFilter.RemoveManaFromFilter(i + 1);
				}
			}
			ApplyFilterToWindow();
		}
	}
}
