/*
 * Drives one unit card: each Set method wraps its input in UnitCardData and passes it to Setup,
 * which stores it as cardInfo, forwards it to every assigned card element, applies grayscale and
 * turns on the veteran strap. Taps reach the stored callbacks and the public events, filtered by
 * an optional tutorial mode. OrderToFront and ResetOrder temporarily move the card under another
 * parent and back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Model;
using Model.Impl.BattleEventArgs;
using UI.Battle.UnitCard;
using UnityEngine;

namespace UI.Battle
{
	public class UnitCardVisual : MonoBehaviour
	{
		public UI.Battle.UnitCard.UnitCardElement[] CardElements;
        public UI.Battle.UnitCard.UnitCardColorDemands ColorDemands;
		public UI.Battle.UnitCard.UnitManaCost ManaCost;
		public UnitCardNextTurnMark NextTurnMark;
		public ColoredAndGrayscaleHelper bwComponent;

		public InstantiateById pawsInstantiator;

		[SerializeField]
		protected UnitCardEffectsController _cardEffectsController;

		public event System.Action OnCardTap;
		public event System.Action OnCardLongTap;
		
		private System.Action _onTap;
		private System.Action _onLongTap;
		
		private Transform _defaultParent;

		private bool? _isLongTapTutorialMode;
		
		public bool canActivateTurnMark
		{
			get
			{
				if (NextTurnMark != null)
				{
					return !NextTurnMark.isActive;
				}
				return false;
			}
		}

		public IEnumerable<T> GetCardElements<T>() where T: UI.Battle.UnitCard.UnitCardElement
		{
			return CardElements.Select(x => x as T).Where(x => x != null);
		}
	
		public UnitCardData cardInfo
		{
			get; 
			private set;
		}
		
		/// <summary>
		/// Cards with zero or negative amount are grayed; for example amount 0 gives isGray true.
		/// </summary>
		public void SetForCollectionOrDeckView(IUnitInfo info, int amount, bool isNew = false)
		{
			var data = new UnitCardData(info)
			{
				amount = amount,
				newMarkerOn = isNew,
				isGray = amount <= 0
			};
			Setup(data);
		}

		public void SetWithCanChoose(IUnitInfo info, UnitParameters selectionUnitData, bool canChoose)
		{
			// A card that cannot be chosen is drawn gray; effects are null here and become the
			// empty array in UnitCardData.
			Setup(new UnitCardData(info, info, new UnitMainAbilityInfo(info), null, isGray: !canChoose, selectionUnitData: selectionUnitData));
		}

        public void Set(IUnit unit)
        {
            Setup(new UnitCardData(unit));
        }
		
		public void Set(IUnitInfo unitInfo)
		{
			Setup(new UnitCardData(unitInfo, unitInfo, new UnitMainAbilityInfo(unitInfo)));
		}
		
		public UnitCardEffectsController GetActionsPlayer()
		{
			return _cardEffectsController;
		}

		public void SetUpTapCallBack<T>(System.Action<T> tapCallback, T state)
		{
			// Each call replaces the previous tap callback; state is captured now and passed again
			// on every tap.
			_onTap = () => tapCallback.Fire(state);
		}
		
		public void SetUpLongTapCallBack<T>(System.Action<T> tapCallback, T state)
		{
			_onLongTap = () => tapCallback.Fire(state);
		}

		public void RemoveTapAndLongTapCallbacks()
		{
			_onTap = null;
			_onLongTap = null;
		}
		
		public void ActivateNextTurn()
		{
			if(NextTurnMark != null)
				NextTurnMark.ActivateMark();
		}
		
		public void DeactivateNextTurn()
		{
			if (NextTurnMark != null)
				NextTurnMark.DeactivateMark();
		}

		public void ShowRedMana(bool redMana)
		{
			if (ManaCost == null) return;
			if (redMana)
				ManaCost.SetNotEnaugthManaColor();
			else
				ManaCost.SetNormalColor();
		}
		
		[UsedImplicitly]
		public void OnTap()
		{
			// Tutorial mode true blocks plain taps, false blocks long taps, and null lets both
			// through.
			if (_isLongTapTutorialMode == true) return;
			_onTap.Fire();
			OnCardTap.Fire();
		}

		[UsedImplicitly]
		public void OnLongTap()
		{
			if (_isLongTapTutorialMode == false) return;
			_onLongTap.Fire();
			OnCardLongTap.Fire();
		}

		public void EnableGrayScale(bool isGrayScale)
		{
			bwComponent.Setup(isGrayScale, true);
		}

        public void Setup([NotNull]UnitCardData cardData)
        {
	        if (cardData == null) throw new ArgumentNullException("cardData");
			cardInfo = cardData;
			// Where(x=>x) uses Unity's object truth test to skip unassigned or destroyed elements.
			CardElements.Where(x=>x).ForEach(x=>x.Setup(cardData));
            EnableGrayScale(cardData.isGray);
			// Setup only switches the veteran strap on; nothing in this method turns it off.
			if (_cardEffectsController != null && cardData.info.isVeteran)
				_cardEffectsController.VeteranShoulderStrapOn();
        }

		public void SwitchPlaceHolderByFaction(int factionId)
		{
			if (pawsInstantiator != null)
			{
				pawsInstantiator.AddChildById(factionId);
			}
		}

		public void OrderToFront(Transform animationParent)
		{
			// Remembers the current parent for ResetOrder; calling this twice before ResetOrder
			// records the animation parent instead.
			_defaultParent = transform.parent;
			transform.parent = animationParent;
			// MarkParentAsChanged lets NGUI widgets re-find their panel after the parent change.
			NGUITools.MarkParentAsChanged(gameObject);
		}

		public void ResetOrder()
		{
			// Restores the parent saved by OrderToFront; without a prior call the saved value is
			// null.
			transform.parent = _defaultParent;
			NGUITools.MarkParentAsChanged(gameObject);
		}

		public void EnableInfoWindowTutorialMode(bool longTapTutorialMode)
		{
			_isLongTapTutorialMode = longTapTutorialMode;
		}

		public void DisableInfoWindowTutorialMode()
		{
			_isLongTapTutorialMode = null;
		}
	}
}
