/*
 * Fills the collection's scrollable card grid and the dust display for the faction named in the
 * filter. Each Set call rebuilds the group list. If the group keys and card lists match what is on
 * screen, only changed counts and new flags are redrawn. Otherwise every title and card is
 * released to the pool and created again. The flat _cards map built during a rebuild lets callers
 * find a card's visual by unit id and scroll to it.
 */
using System.Collections.Generic;
using System.Linq;
using NorleTia;
using JetBrains.Annotations;
using Model;
using UI.Battle;
using UI.Common;
using UI.Components;
using UI.Helpers;
using UnityEngine;
using UnityEngine.Serialization;

namespace UI.Collection
{
	public class CollectionWindowItems : MonoBehaviour
	{
		public UnitCardVisual cardInstance;
		public UILabel dustAmountLabel;
		[FormerlySerializedAs("dustButtonIcon")] public SetActiveById dustButtonIconEnabled;
		public SetActiveById dustButtonIconDisabled;
		public SetActiveById dustValueIcon;
		public CGGridWTitles gridCG;
		public CardsPool pool;
		public UIScrollView scrollView;
		public UnitCardVisual spellCardInstance;
		public UILabel titleInstance;

		/// <summary>
		/// Maps each unit id to its visual across all groups; VisualGroupOfUnits.FillCards fills it
		/// during a rebuild.
		/// </summary>
		private readonly Dictionary<int, UnitCardVisual> _cards = new Dictionary<int, UnitCardVisual>();

		private readonly Dictionary<string, VisualGroupOfUnits> _visualGroups =
			new Dictionary<string, VisualGroupOfUnits>();

		private User.UserCollectionInfo _collectionInfo;

		public void Set(User.UserCollectionInfo collectionInfo, ItemsFilter filter, System.Action<IUnitInfo> onTap)
		{
			_collectionInfo = collectionInfo;
			int id = filter.fractionId;
			dustAmountLabel.text = _collectionInfo.GetDustAmountForFaction(id).ToString();
			int costOfExcessUnitsInDust = _collectionInfo.GetExcessOfUnitsCost(id).excessOfUnitsCost.Sum(x => x.sellPriceInDust);
			dustButtonIconEnabled.Set(id);
			dustButtonIconDisabled.Set(id);
			// The enabled icon shows when the excess cards are worth some dust, and the disabled
			// icon when their total is exactly 0.
			dustButtonIconEnabled.gameObject.SetActive(costOfExcessUnitsInDust > 0);
			dustButtonIconDisabled.gameObject.SetActive(costOfExcessUnitsInDust == 0);
			dustValueIcon.Set(id);
			List<GroupOfUnits> groups = GroupOfUnits.GetSortedAndGroupedByArenaUserUnits(collectionInfo, filter.isFilterd);
			if (IsNeedRebuildGrid(groups))
			{
				RebuildGrid(onTap, groups);
				return;
			}
			UpdateElementsInGrid(groups);
		}

		/// <summary>
		/// A rebuild is needed when the group count differs, a key is new, or a group's card list
		/// changed; changes to counts or new flags alone do not force one.
		/// </summary>
		private bool IsNeedRebuildGrid(ICollection<GroupOfUnits> groups)
		{
			if (_visualGroups.Count != groups.Count)
			{
				return true;
			}
			foreach (GroupOfUnits @group in groups)
			{
				VisualGroupOfUnits value = _visualGroups.GetValue(@group.key, null);
				if (value == null)
				{
					return true;
				}
				if (!value.CanUpdateInfo(@group))
				{
					return true;
				}
			}
			return false;
		}

		private void RebuildGrid(System.Action<IUnitInfo> onTap, List<GroupOfUnits> groups)
		{
			_visualGroups.Clear();
			_cards.Clear();
			gridCG.ClearAllObjects();
			// The previous build is released before the new groups take cards from the pool;
			// HideSoftReleased runs only after every group has allocated.
			pool.ReleaseAll(true);
			VisualGroupOfUnitsParameters visualGroupOfUnitsParameters = new VisualGroupOfUnitsParameters(gridCG, onTap, AllocateCard, titleInstance);
			foreach (GroupOfUnits @group in groups)
			{
				VisualGroupOfUnits visualGroupOfUnits = new VisualGroupOfUnits(@group, visualGroupOfUnitsParameters);
				_visualGroups.Add(@group.key, visualGroupOfUnits);
				// Dictionary.Add throws if an earlier group already added the same unit id.
				visualGroupOfUnits.FillCards(_cards);
			}
			pool.HideSoftReleased();
			gridCG.RepositeGrid();
		}

		public void UpdateElementsInGrid(List<GroupOfUnits> groups)
		{
			foreach (GroupOfUnits info in groups)
			{
				// The indexer throws KeyNotFoundException for an unknown key, so this relies on
				// IsNeedRebuildGrid having returned false for these groups.
				VisualGroupOfUnits visualGroupOfUnits = _visualGroups[info.key];
				visualGroupOfUnits.UpdateInfo(info);
			}
		}

		private UnitCardVisual AllocateCard(IUnitInfo unit)
		{
			// Units get the unit prefab and every other type gets the spell prefab; the unit code
			// is passed to the pool along with it.
			UnitCardVisual unitCardVisual = pool.AllocateObject((unit.type == UnitType.Unit) ? cardInstance : spellCardInstance, unit.code);
			return unitCardVisual;
		}

		[NotNull]
		public UnitCardVisual GetCard(int unitId)
		{
			// Throws KeyNotFoundException until a rebuild has created the card.
			return _cards[unitId];
		}

		public void ScrollToCardWithId(int unitId, float strength, SpringPanel.OnFinished onFinished = null)
		{
			UnitCardVisual card = GetCard(unitId);
			Transform obj = card.transform;
			ScrollTo(obj, strength, onFinished);
		}

		private void ScrollTo([NotNull] Transform target, float strength, SpringPanel.OnFinished onFinished)
		{
			if (target == null)
			{
				throw new System.ArgumentNullException("target");
			}
			Transform cachedTransform = scrollView.panel.cachedTransform;
			Vector3[] worldCorners = scrollView.panel.worldCorners;
			// NGUI orders worldCorners bottom-left, top-left, top-right, bottom-right, so the
			// average of corners 0 and 2 is the panel's centre.
			Vector3 vector = (worldCorners[2] + worldCorners[0]) * 0.5f;
			Vector3 vector2 = cachedTransform.InverseTransformPoint(target.position);
			Vector3 vector3 = cachedTransform.InverseTransformPoint(vector);
			Vector3 vector4 = vector2 - vector3;
			if (!scrollView.canMoveHorizontally)
			{
				vector4.x = 0f;
			}
			if (!scrollView.canMoveVertically)
			{
				vector4.y = 0f;
			}
			vector4.z = 0f;
			// Moving the panel by the negative offset brings the target to the centre: a target
			// 200 units below centre (offset y = -200) moves the panel up by 200. Locked axes and
			// z stay where they are.
			SpringPanel.Begin(scrollView.panel.cachedGameObject,
				cachedTransform.localPosition - vector4, strength).onFinished = onFinished;
		}

		public void ResetScroll()
		{
			if (scrollView == null || scrollView.verticalScrollBar == null)
			{
				return;
			}
			UIProgressBar verticalScrollBar = scrollView.verticalScrollBar;
			// Sets the vertical bar to 0 at once; does nothing when there is no scroll view or no
			// bar.
			verticalScrollBar.Set(0f, true);
		}
	}
}
