/*
 * One loaded language: its locale, culture, language code and keys, plus a text lookup by key that
 * is given a default text.
 */
using System.Collections.Generic;
using System.Globalization;

namespace NorleTia.Text
{
    public interface ILocale
    {
        string locale { get; }
        CultureInfo culture { get; }
        string languageCode { get; }
        IList<string> keys { get; }

        string GetText(string key, string defaultText);
    }
}
