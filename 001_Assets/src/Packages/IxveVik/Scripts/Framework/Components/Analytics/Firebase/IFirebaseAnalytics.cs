/*
 * Assembly-internal wrapper over the Firebase analytics backend. It logs named events with parcel
 * parameters, logs screens, switches collection on or off, and sets the user id and named user
 * properties.
 */
using NorleTia.Analytics;
using NorleTia.Data;

namespace NorleTia.Components.Analytics.Firebase
{
    internal interface IFirebaseAnalytics
    {
        void LogEvent(string name, IParcel data);
        
        void SetAnalyticsCollectionEnabled(bool enabled);
        void SetUserId(string userId);
        void SetUserProperty(string name, string property);
        void LogScreen(string screen);
    }
}
