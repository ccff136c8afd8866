/*
 * String key-value settings; GetValue takes a fallback that is null when omitted.
 */
namespace Model
{
    public interface IUserSettings
    {
        void SetValue(string key, string value);

        string GetValue(string key, string defaultValue = null);
    }
}
