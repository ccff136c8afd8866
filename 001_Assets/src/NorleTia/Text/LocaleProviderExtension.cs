/*
 * Wraps an ILocaleProvider into an ILocale for one locale id and rejects ids the provider does not
 * list. Exception is an alias for ArgumentOutOfRangeException here, so the throw below reports the
 * argument name "locale".
 */
using Exception = System.ArgumentOutOfRangeException;
using System;
using System.Globalization;
using System.Collections.Generic;

namespace NorleTia.Text
{
	public static class LocaleProviderExtension
	{
		/// <summary>
		/// Get locale and cache the values.
		/// </summary>
		public static ILocale GetLocale(this ILocaleProvider provider, string locale)
		{
			if (!provider.locales.Contains(locale))
			{
				throw new Exception("locale", "Not found: " + locale);
			}
			return new Locale(locale, provider);
		}

		private class Locale : ILocale
		{
			private ILocaleProvider _provider;
			private Dictionary<string, string> _text = new Dictionary<string, string>();

			public Locale(string newLocale, ILocaleProvider provider)
			{
				_provider = provider;
				culture = provider.GetCulture(newLocale);

				// Only keys with non-empty text in this locale enter _text, which is used to build
				// keys; GetText still asks the provider on each call.
				foreach (var key in provider.keys)
				{
					var value = provider.GetText(newLocale, key);
					if (value.IsNullOrEmpty())
						continue;
					_text.Add(key, value);
				}

				keys = new List<string>(_text.Keys);
				languageCode = newLocale;
				_locale = newLocale;
			}

			public CultureInfo culture{ get; private set; }

			public string languageCode{ get; private set; }

			public IList<string> keys{ get; private set; }

			public string locale{ get{ return _locale; } }

			private string _locale;

			public string GetText(string key, string defaultText)
			{
				string res = _provider.GetText(_locale, key);
				// Null and empty text both count as missing and yield defaultText.
				if(res.IsNullOrEmpty())
					return defaultText;
				return res;
			}
		}
	}
}
