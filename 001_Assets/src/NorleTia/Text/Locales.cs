/*
 * Holds the process-wide current locale built from an ILocaleProvider and ILocaleSettings,
 * switches it, and raises OnLocaleSwitch so views can refresh. Initialize must run before
 * SwitchLocale, which uses the stored provider and settings.
 */
using NorleTia.Text;
using JetBrains.Annotations;
using System;
using System.Globalization;
using System.Threading;

/// <summary>
/// Manage locales.
/// </summary>
public static class Locale
{
	private static ILocaleProvider _provider;
	private static ILocaleSettings _settings;

	/// <summary>
	/// Current locale.
	/// </summary>
	[CanBeNull]
	public static ILocale currentLocale
	{
		get; private set;
	}

	public static CultureInfo currentCulture
	{
		get { return currentLocale != null ? currentLocale.culture : Thread.CurrentThread.CurrentCulture; }
	}

	public static event Action OnLocaleSwitch;

	public static void Initialize([NotNull] ILocaleProvider provider, [NotNull] ILocaleSettings settings)
	{
		if (provider == null)
			throw new ArgumentNullException("provider");
		if (settings == null)
			throw new ArgumentNullException("settings");
		_provider = provider;
		_settings = settings;
		// Cleared so that SwitchLocale cannot skip the switch when re-initializing with the same
		// locale id.
		currentLocale = null;
		var newLocale = GetCurrentLocaleId(provider, settings);
		SwitchLocale(newLocale);
	}

	public static void SwitchLocale(string locale)
	{
		if(currentLocale != null && currentLocale.locale == locale)
		{
			return;
		}
		// GetLocale throws for an id the provider does not list, before settings or listeners are
		// touched.
		currentLocale = _provider.GetLocale(locale);
		_settings.currentLocale = locale;
		OnLocaleSwitch.Fire();
	}

	public static string GetText(string key)
	{
		if(currentLocale == null) {
			// Before Initialize there is no locale, so the key comes back wrapped in a visible
			// marker instead of a translation.
			return string.Format("NO_LOC({0})", key);
		}
		return currentLocale.GetText(key);
	}

	private static string GetCurrentLocaleId([NotNull] ILocaleProvider provider, [NotNull] ILocaleSettings settings)
	{
		if (provider == null)
			throw new ArgumentNullException("provider");
		if (settings == null)
			throw new ArgumentNullException("settings");

		var locales = provider.locales;
		// Checks the saved choice first, then the device locale, then takes the first listed
		// locale; an empty locale list makes locales[0] throw.
		if (locales.Contains(settings.currentLocale))
			return settings.currentLocale;
		if (locales.Contains(settings.deviceLocale))
			return settings.deviceLocale;
		return locales[0];
	}
}
