/*
 * Displays a single chest reward, either a coin amount or a unit card, by setting parameters and
 * triggers on an Animator. ShowMoney and ShowCard start an animated reveal and leave isShown false
 * until OnTap or OnShowComplete sets it true. The owning window reads isShown to decide whether a
 * tap finishes the current reveal or moves on to the next reward. SetIdleStateCard and
 * SetIdleStateMoney put a view straight into its idle pose for the prize grid. Reset runs first in
 * each of these four methods.
 */
using Audio;
using JetBrains.Annotations;
using Model;
using Model.Impl.Chest;
using UI.Battle;
using UI.Battle.UnitCard;
using UI.Common;
using UI.Windows.Match3.Wnd.CardCraft;
using UnityEngine;

namespace UI.Windows.Match3.Wnd.OpenChest
{
	public class ChestRewardView : MonoBehaviour
	{
		private const string TAP_TRIGGER = "itemTap";
		private const string RESET_TRIGGER = "reset";
		private const string TYPE_PARAM = "itemType";
		private const string IS_SPELL_PARAM = "isSpell";
		private const string RARITY_PARAM = "itemRarity";
		private const string IDLE_STATE_TRIGGER = "idleState";

		/// <summary>
		/// Values written to the itemType parameter. Coins use 0, and every faction other than
		/// Knights maps to the academy value.
		/// </summary>
		private const int KNIGHTS_REWARD_TYPE = 1;
		private const int ACADEMY_REWARD_TYPE = 2;

		[SerializeField]
		protected Animator _animator = null;

		[SerializeField]
		protected UILabel _coinsCounter = null;

		[SerializeField]
		protected BoxCollider _buttonCollider = null;

		[SerializeField]
		protected UnitCardGroupOfElements _cardElements = null;

		/// <summary>
		/// False while a reveal is still playing. Reset, OnTap and OnShowComplete set it to true.
		/// </summary>
		private bool _isShown;

		private UnitCardData _cardData;

		public bool isShown
		{
			get { return _isShown; }
		}

		/// <summary>
		/// Starts each instance with its collider disabled, its card data cleared and the reset
		/// trigger fired before any Show call arrives.
		/// </summary>
		protected void Awake()
		{
			Reset();
		}

		public void ShowMoney(int goldCount)
		{
			Reset();
			_coinsCounter.text = goldCount.ToString();
			_animator.SetInteger(TYPE_PARAM, 0);
			_animator.SetInteger(RARITY_PARAM, 0);
			_animator.SetTrigger(TAP_TRIGGER);
			// Reset has just set the flag to true, so it is set back to false here. The window's
			// next tap then completes this reveal rather than skipping past it.
			_isShown = false;
		}

		public void ShowCard(UnitCardData card)
		{
			Reset();
			_cardElements.Setup(card);
			// The faction id is resolved to EFaction. Knights gives 1 and any other faction gives
			// 2.
			_animator.SetInteger(TYPE_PARAM,
				card.info.factionId.GetFactionById() == EFaction.Knights ? KNIGHTS_REWARD_TYPE : ACADEMY_REWARD_TYPE);

			_animator.SetInteger(RARITY_PARAM, card.info.rarity);
			_animator.SetBool(IS_SPELL_PARAM, card.info.type == UnitType.Spell);
			_animator.SetTrigger(TAP_TRIGGER);
			// Rarity and the card's new marker together pick the reveal sound.
			PlayCardAppearSound(card.info.rarity, card.newMarkerOn);
			_isShown = false;
		}

		public void OnTap()
		{
			_isShown = true;
			_animator.SetTrigger(TAP_TRIGGER);
		}

		/// <summary>
		/// Clears _cardData and disables the collider, which leaves ShowCardInfo inactive until
		/// SetIdleStateCard runs again.
		/// </summary>
		public void Reset()
		{
			_isShown = true;
			_cardData = null;
			_buttonCollider.enabled = false;
			_animator.SetTrigger(RESET_TRIGGER);
		}

		public void SetIdleStateCard(UnitCardData card)
		{
			Reset();
			// This is the only place that stores _cardData, so only cards in the idle grid can
			// open the info window.
			_cardData = card;
			_cardElements.Setup(_cardData);
			_buttonCollider.enabled = true;
			_animator.SetInteger(TYPE_PARAM,
				_cardData.info.factionId.GetFactionById() == EFaction.Knights ? KNIGHTS_REWARD_TYPE : ACADEMY_REWARD_TYPE);

			_animator.SetInteger(RARITY_PARAM, _cardData.info.rarity);
			_animator.SetTrigger(IDLE_STATE_TRIGGER);
			_animator.SetBool(IS_SPELL_PARAM, _cardData.info.type == UnitType.Spell);
		}

		public void SetIdleStateMoney(int goldCount)
		{
			Reset();
			_coinsCounter.text = goldCount.ToString();
			// Reset has already fired this trigger, and it is fired once more here before the type
			// and rarity parameters are set to 0 and the idle trigger is fired.
			_animator.SetTrigger(RESET_TRIGGER);
			_animator.SetInteger(TYPE_PARAM, 0);
			_animator.SetInteger(RARITY_PARAM, 0);
			_animator.SetTrigger(IDLE_STATE_TRIGGER);
		}

		[UsedImplicitly]
		public void ShowCardInfo()
		{
			// Does nothing for coin views, and for cards shown through ShowCard, because neither
			// stores _cardData.
			if (_cardData != null)
			{
				var craftInfo = new WndCardCraftInfo
				{
					infoMode = true,
					unitId = _cardData.info.id,
					userDeckInfo = new User.UserDeckInfo(),
					userCollectionInfo = Main.Game.GetModel().profileController.collectionInfo
				};
				WndCardCraft.Show(craftInfo);
			}
		}

		[UsedImplicitly]
		public void OnShowComplete()
		{
			// Set from outside this class; it marks the reveal as finished without firing another
			// trigger.
			_isShown = true;
		}

		private void PlayCardAppearSound(int rarity, bool isNew)
		{
			// Rarities 0 and 1 share the common sounds, which use the "new" variant when isNew is
			// true. Any rarity outside 0 to 4 plays nothing.
			switch (rarity)
			{
				case 0:
				{
					M3AudioController.PlayEvent(isNew ? EAudioEventTag.NewCommonCardTurn : EAudioEventTag.CommonCardTurn);
					break;
				}
				case 1:
				{
					M3AudioController.PlayEvent(isNew ? EAudioEventTag.NewCommonCardTurn : EAudioEventTag.CommonCardTurn);
					break;
				}
				case 2:
				{
					M3AudioController.PlayEvent(EAudioEventTag.RareCardTurn);
					break;
				}
				case 3:
				{
					M3AudioController.PlayEvent(EAudioEventTag.EpicCardTurn);
					break;
				}
				case 4:
				{
					M3AudioController.PlayEvent(EAudioEventTag.LegendaryCardTurn);
					break;
				}
			}
		}
	}
}
