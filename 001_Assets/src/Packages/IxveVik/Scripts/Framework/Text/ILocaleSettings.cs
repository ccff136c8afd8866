/*
 * Holds the current locale, which can be set, and the read-only device locale.
 */
namespace NorleTia.Text
{
    public interface ILocaleSettings
    {
        string currentLocale { get; set; }
        string deviceLocale { get; }
    }
}
