using System;
using NorleTia.Analytics;
using UnityEngine;

namespace NorleTia.Components.Analytics
{
    /// <summary> The game's analytics settings asset: starts analytics for the signed-in user. </summary>
    [CreateAssetMenu(fileName = "AnalyticsManager", menuName = "NorleTia/AnalyticsManager")]
    public class AnalyticsManager : ScriptableObject
    {
        public void Init(IAnalyticsContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            TrackGameEvent.SetUserId(context.userId);
            TrackGameEvent.PutGlobalString("app_version", context.appVersion);
        }
    }
}
