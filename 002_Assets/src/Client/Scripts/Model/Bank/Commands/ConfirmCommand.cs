/*
 * Builds the server confirmation request for a finished store purchase and then hands off to
 * consumption. Run copies the purchase result's JSON, adds a "source" value taken from the
 * purchase's extra data, and sets a "paymentCurrency" object built from the store's price and
 * currency code. It then posts the request through the owner's ConfirmPurchase with
 * ConfirmedSuccess as the callback. ConfirmedSuccess logs the purchase to analytics and finishes
 * with a ConsumeCommand flagged as successful. If building the request throws, the catch only logs
 * the message, so no ConsumeCommand follows from that path.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using NorleTia;
using NorleTia.Bank;
using NorleTia.Bank.Commands;
using NorleTia.JSON;

namespace Model.Bank
{
	public class ConfirmCommand : BaseConfirmCommand
	{
		private readonly Impl.Bank.PurchaseConfig _owner;

		public ConfirmCommand(BankCommandContext context, Impl.Bank.PurchaseConfig owner, PurchaseResult purchaseResult)
			: base(context, purchaseResult)
		{
			_owner = owner;
		}

		public override void Run()
		{
			var requestObj = new JsonObject();

            var purchaseDataObj = new JsonObject(_purchaseResult.json);
			// With a "purchaseData" key, "source" is always added: it is empty when no extra-data
			// entry has that key, and the last matching entry wins because the loop doesn't stop
			// early.
			if (purchaseDataObj.Contains("purchaseData"))
			{
				var source = string.Empty;
				if (!_purchaseResult.data.extraData.IsNullOrEmpty())
				{
					for (var i = 0; i < _purchaseResult.data.extraData.Length; i++)
					{
						if (_purchaseResult.data.extraData[i].Key == "source")
						{
							source = _purchaseResult.data.extraData[i].Value;
						}
					}
				}
				purchaseDataObj.Add("source", source);
			}
			else
			{
				// Without "purchaseData", only the first "source" entry is added, and nothing is
				// added when there is none.
				if(_purchaseResult.data.extraData != null)
					foreach (var extraData in _purchaseResult.data.extraData.Where(ed => ed.Key == "source"))
					{
						purchaseDataObj.Add("source", extraData.Value);
						break;
					}
			}

			try
			{
				var skuInfo = _owner.GetSkuInfo(_purchaseResult.data.cardId);

				var paymentObject = new JsonObject();
				float temp;
				// The price string is parsed with the culture from Locale.currentCulture. On
				// failure the amount is sent as 0 and the raw string is logged.
				if (!float.TryParse(skuInfo.price, NumberStyles.Float, Locale.currentCulture, out temp))
				{
					temp = 0f;
					Log.Error("Couldn`t parse sku price: " + skuInfo.price);
				}
				paymentObject.Add("amount", temp);
				paymentObject.Add("currency", skuInfo.currencyCode);

				// Any "paymentCurrency" already in the purchase JSON is replaced with the store's
				// values instead of being added a second time.
				if (purchaseDataObj.Contains("paymentCurrency"))
				{
					purchaseDataObj["paymentCurrency"] = paymentObject;
				}
				else
				{
					purchaseDataObj.Add("paymentCurrency", paymentObject);
				}
				var id = _owner.GetProductInternalId(_purchaseResult.data.cardId);
				// "purchaseItemId" is sent only when the owner maps the card to an internal id.
				if (id != null)
					requestObj.Add("purchaseItemId", (int)id);

				requestObj.Add("info", purchaseDataObj);

				_owner.ConfirmPurchase(requestObj, ConfirmedSuccess);
			}
			catch (Exception ex)
			{
				Log.Error(ex.Message);
			}
		}

		private void ConfirmedSuccess()
		{
			var card = _owner.GetBankCardById(_purchaseResult.data.cardId);

			var skuInfo = _owner.GetSkuInfo(_purchaseResult.data.cardId);

			// Amount and price come from the bank card, but the currency code comes from the store
			// SKU.
			NorleTia.Analytics.TrackGameEvent.LogInAppPurchase(_purchaseResult.data.cardId, card.amount, card.price, skuInfo.currencyCode, _purchaseResult.transactionId);

			Finish(new ConsumeCommand(_context, _purchaseResult.data, true));
		}

		protected override void Clear()
		{
		}
	}
}
