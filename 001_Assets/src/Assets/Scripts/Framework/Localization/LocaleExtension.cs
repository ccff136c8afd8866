using NorleTia.Text;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Got text.
/// </summary>
public static class LocaleExtension
{
	private const string INVALID_TEMPLATE = "(!)";
	private const string MISSING_KEY = "(-)";

	/// <summary>
	/// Get localized text. Replace new line symbols with tags.
	/// </summary>
	public static string GetText (this ILocale locale, string key)
	{
		// The key doubles as the fallback, so a missing key comes back unchanged.
		// LocalizeLabelComponent relies on this to detect misses.
		return locale.GetText (key, key);
	}

	public static string GetNumberToText(this ILocale locale, long value){
		// The "#,#" format renders zero as an empty string, so zero takes the plain format.
		if (value == 0) {
			return string.Format (locale.culture, "{0}", value);
		}
		// For example, 1234567 gives "1,234,567" under an English culture.
		return string.Format (locale.culture, "{0:#,#}", value);
	}

    /// <summary>
    /// Конвертирует число в строчное представление с заменой разрядов на буквы k/m/g/t. Округление в меньшую сторону
    /// </summary>
    /// <returns>The text with letters.</returns>
    public static string GetNumberToTextWithLetters(this ILocale locale, long value){
        if(locale == null) {
            return StringUtils.ToShortNumberString(value, null);
        }
		return StringUtils.ToShortNumberString(value, locale.culture);
	}

	public static string GetText(this ILocale locale, string key, long value, string pluralKey = "value")
	{
		var p = new Dictionary<string, object>()
		{
			{pluralKey, value},
		};
		return GetText(locale, key, p);
	}

	public static string GetText(this ILocale locale, string key, IDictionary<string, object> parameters)
	{
		// A null default makes a missing or empty text detectable here.
		string old = locale.GetText(key, null);
		if (old == null)
			return MISSING_KEY + key;

		if (parameters == null || parameters.Count == 0)
		{
			// Without parameters the text is not parsed as a template, so braces pass through
			// unchanged.
			return Emoji.Process(old);
		}

		var template = new StringTemplate(old);
		if (!template.IsValid(parameters))
		{
			// The raw template is returned with a prefix, so the bad entry shows on screen.
			return INVALID_TEMPLATE + old;
		}

		string data = template.ToString(parameters, locale.culture);
		// Emoji codes are replaced after substitution, so codes inside parameter values are
		// converted too.
		return Emoji.Process(data);
	}

	//"key{badge}{badge}{badge}" return any one of "key{badge}{badge}{badge}" that exists
	public static bool GetRandomText (this ILocale locale, string keyPattern, out string text)
	{
		Wildcard wildcard = new Wildcard(keyPattern);
		var list = new List<string>(locale.keys.Where(wildcard.Match));
		string key;
		if(list.TryGetRandomElement(out key))
		{
			text = locale.GetText(key);
			return true;
		}
		text = string.Empty;
		return false;
	}

	//{"key1{badge}", "key2{badge}", ":3"}-> return any one of "key1{badge}..*", "key2{badge}..*" or ":3" that exists
	public static bool GetRandomText(this ILocale locale, List<string> keyPatterns, out string text)
	{
		var list = new List<string>();
		foreach(var pattern in keyPatterns)
		{
			Wildcard wildcard = new Wildcard(pattern);
			// A key matching several patterns is added once per match, which raises its chance of
			// being picked.
			list.AddRange(locale.keys.Where(wildcard.Match));
		}

		string key;
		if(list.TryGetRandomElement(out key))
		{
			text = locale.GetText(key);
			return true;
		}
		text = string.Empty;
		return false;
	}

	public static bool Contains (this ILocale locale, string key)
	{
		return locale.keys.Contains(key);
	}
}
