/*
 * Fills the chest hint's labels, card rows and buttons from a chest prototype and a button mode,
 * and later updates the displayed speed-up price. Set runs first to pick the visible button.
 * UpdateSpeedUpPrice only rewrites the prices and relays out their tables.
 */
#region

using JetBrains.Annotations;
using Model.Impl.Chest;
using M=Model;
using UnityEngine;

#endregion

namespace UI.Chest
{
	public class LobbyChestHintContent : MonoBehaviour {

		#region Constants and Fields

		public UILabel arenaTitleLabel;

		public UILabel chestTitleLabel;
		public UILabel openPayValue;
		public UILabel btnBuyValue;
		public UITable openPayTable;

		public UILabel cardsLabelTitle;

		public GameObject grantedCardsTitle;

		public GameObject openPayButton;
		public GameObject openFreeButton;
		public GameObject buyButton;
		public GameObject buyButtonCoin;

		public UITable buyButtonTable;

		public GameObject commonCardsContainer;
		public UILabel commonCardsCountLabel;

		public GameObject rareCardsContainer;
		public UILabel rareCardsCountLabel;

		public GameObject epicCardsContainer;
		public UILabel epicCardsValueLabel;

		public UITable cardsTable;

		#endregion

		#region Public Methods and Operators

		public void Set(M.Chest.IChestPrototype chest, int arenaNumber, ButtonMode btnMode) {
			// The title labels, the three buttons and the open-pay value are optional and skipped
			// when unassigned; the card fields are required.
			if(arenaTitleLabel != null) {
                arenaTitleLabel.text = string.Format(Locale.GetText("ET_ARENA_ID"), arenaNumber);
                arenaTitleLabel.gameObject.SetActive(chest.type != M.Chest.ChestType.PveFirst);
			}
			if(chestTitleLabel != null) {
				chestTitleLabel.text = chest.title;
			}
			// The common row shows the chest's total card count; the rare and epic rows show the
			// minimum counts requested for rarities 3 and 4.
			var cardsMax = chest.cardsCount;

		    var ganeratUnitText = (StringTemplate)Locale.GetText("ET_HINT_CARDS");

		    cardsLabelTitle.text = ganeratUnitText.ToString(new tg<int>(cardsMax));

		    var rareCount = chest.GetCardsMinByRarity(3);
		    var epicCount = chest.GetCardsMinByRarity(4);

			commonCardsCountLabel.text = "x" + cardsMax;
			commonCardsContainer.SetActive(cardsMax > 0);

			rareCardsCountLabel.text = "x" + rareCount;
			rareCardsContainer.SetActive(rareCount > 0);

			epicCardsValueLabel.text = "x" + epicCount;
			epicCardsContainer.SetActive(epicCount > 0);

			// The granted-cards title appears only when a rare or epic row is shown.
			grantedCardsTitle.SetActive(rareCount > 0 || epicCount > 0);

			cardsTable.Reposition();

		    // The whole table hides when every count is zero.
		    cardsTable.gameObject.SetActive(cardsMax > 0 || rareCount > 0 || epicCount > 0);

			// Button type
			if(openPayButton) {
				// Each mode shows exactly one of the three buttons, where they are assigned.
				openPayButton.SetActive(btnMode == ButtonMode.OpenNowPay);
			}
			if(openFreeButton) {
				openFreeButton.SetActive(btnMode == ButtonMode.OpenFree);
			}
			if(buyButton) {
				buyButton.SetActive(btnMode == ButtonMode.Buy);
			}

			// Price
			if(btnMode == ButtonMode.OpenNowPay && openPayValue != null) {
				// Only the pay-to-open mode writes the hard buy price here.
				openPayValue.text = chest.GetPriceBuyHard().ToString();
            }
		}

	    /// <summary>
	    /// Writes the same price to both value labels and repositions their tables; isReal hides
	    /// the coin on the buy button.
	    /// </summary>
	    public void UpdateSpeedUpPrice(string priceString, bool isReal = false)
	    {
            openPayValue.text = priceString;
            btnBuyValue.text = priceString;

            openPayTable.Reposition();

	        if (buyButton)
	        {
	            buyButtonCoin.SetActive(!isReal);
                buyButtonTable.Reposition();
	        }
	    }

	    #endregion
	}
}
