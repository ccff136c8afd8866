/*
 * Reads the user's currency settings from Graph me?fields=currency and returns them as
 * FBUserCurrency through the completion callback. The result starts as a USD default with offset
 * 100 and both exchange rates at 1.0. It is replaced only when the call succeeds and the response
 * has a currency object.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using MiniJSON;

namespace NorleTia.Social.Facebook
{
	public class FBUserCurrencyCommand : SNBaseCommand
	{
		private Action<FBUserCurrency> _onComplete;
		private FBUserCurrency _result;
		
		public FBUserCurrencyCommand(Action<FBUserCurrency> onComplete)
		{
			_onComplete = onComplete;
		}

		public override void Run ()
		{
			FB.API ("me?fields=currency" + "&access_token=" + AccessToken.CurrentAccessToken.TokenString, HttpMethod.GET,
				OnGetCurrencyComplete);
		}
		
		private void OnGetCurrencyComplete(IGraphResult result)
		{
			Log.Write("FBUserCurrencyCommand", "GetUserCurrency", new object[] { result });
			_result = new FBUserCurrency
			{
				currency_offset = 100,
				usd_exchange = 1.0,
				usd_exchange_inverse = 1.0,
				user_currency = "USD"
			};
			
			// A cancelled or failed call keeps the USD default rather than failing the command.
			if (!result.Cancelled && result.Error.IsNullOrEmpty())
			{
				IDictionary<string, object> resultData = Json.Deserialize(result.RawResult) as IDictionary<string, object>;
				if (resultData.ContainsKey("currency"))
				{
					resultData = resultData["currency"] as IDictionary<string, object>;
					_result = new FBUserCurrency
					{
						currency_offset = Convert.ToInt32(resultData["currency_offset"]),
						usd_exchange = Convert.ToDouble(resultData["usd_exchange"], StringConverter.Invariant),
						usd_exchange_inverse = Convert.ToDouble(resultData["usd_exchange_inverse"], StringConverter.Invariant),
						user_currency = (string)resultData["user_currency"]
					};
				}
			}
			
			CallComplete();
		}

		protected override void OnClear ()
		{
			_onComplete = null;
		}

		protected override void OnComplete ()
		{
            // Fire receives either the parsed value or the default. Because FBUserCurrency is a
            // struct, _result is never null.
            _onComplete.Fire(_result);
		}
	}
	
	/// <summary>
	/// Plain value holder for the user's currency, passed to the callback as a copy.
	/// </summary>
	public struct FBUserCurrency
	{
		public int currency_offset;
		public double usd_exchange;
		public double usd_exchange_inverse;
		public string user_currency;

		public override string ToString()
		{
			return string.Format("FBUserCurrency(currency_offset={0}, usd_exchange={1}, usd_exchange_inverse={2}, user_currency={3})", currency_offset, usd_exchange, usd_exchange_inverse, user_currency);
		}
	}
}
