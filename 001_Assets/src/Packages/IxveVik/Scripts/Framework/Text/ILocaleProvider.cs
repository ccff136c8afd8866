/*
 * Source of every locale and key; it gives the culture for a locale and the text for a locale and
 * key pair.
 */
using System.Collections.Generic;
using System.Globalization;

namespace NorleTia.Text
{
    public interface ILocaleProvider
    {
        CultureInfo GetCulture(string locale);
        IList<string> locales { get; }
        IList<string> keys { get; }

        string GetText(string locale, string key);
    }
}
