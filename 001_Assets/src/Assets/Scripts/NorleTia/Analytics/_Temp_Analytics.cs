/*
 * Forwards analytics events to each registered ITracker and records every event as a closure, so
 * trackers added later can replay all events sent before them. The closures capture the call
 * arguments, so a replay repeats the original values in the original order.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using NorleTia;


[Obsolete("Recommended use TrackGameEvent in namespace NorleTia.Analytics")]
public static class Tracker
{
    private static List<Action<ITracker>> mHistory = new List<Action<ITracker>>();
    private static List<ITracker> mTrackers = new List<ITracker>();

    public static void SetUserId(string userId)
    {
        track(x => x.SetUserId(userId));
    }

    public static void SocialLogin(string socialNetworkShortName, string socialNetworkUserId, string socialNetworkUserName)
    {
        track(x => x.SocialLogin(socialNetworkShortName, socialNetworkUserId, socialNetworkUserName));
    }

    public static void LevelUp(int level)
    {
        track(x => x.LevelUp(level));
    }

    public static void PlayerReachGoal()
    {
        track(x => x.PlayerReachGoal());
    }

    public static void TutorialComplete()
    {
        track(x => x.TutorialComplete());
    }

    public static void ShowScreen(string screen)
    {
        track(x => x.ShowScreen(screen));
    }

    public static void InAppPurchase(string name, int quantity, float revenue, string currency, string transactionId)
    {
        NorleTia.Log.Trace("Track.InAppPurchase name:{0} quantity:{1} revenue:{2} currency{3}",name, quantity,revenue,currency);
        // Unlike the other events, this one catches exceptions per tracker, so one failing tracker
        // does not stop delivery to the rest; the format indices print the tracker before the
        // message.
        Action<ITracker> a = (ITracker x) =>
        {
            NorleTia.Log.Trace("Track inapp: {0}",x);
            try
            {
                x.InAppPurchase(name, quantity, revenue, currency, transactionId);
            }
            catch(Exception essss)
            {
                NorleTia.Log.Trace("Track inapp: {1} exception\n{0}",essss.Message,x.ToString());
            }
        };
        track(a);
    }

    public static bool hasTracker(ITracker tracker)
    {
        return mTrackers.Contains(tracker);
    }

    private static void track(Action<ITracker> action)
    {
        NorleTia.Log.Trace("Tracker:track count:{0}, history:{1}. {2}", mTrackers.Count, mHistory.Count, action);
        // Recorded before dispatch, so the event stays in history even if a tracker throws during
        // ForEach.
        mHistory.Add(action);
        mTrackers.ForEach(action);
    }

    public static void Add(ITracker tracker, bool playHistory = true)
    {
        if (mTrackers.Contains(tracker))
        {
            throw new InvalidOperationException("Tracker already added.");
        }
        mTrackers.Add(tracker);
        // Replay runs after the tracker is stored, so if a replayed action throws, the tracker
        // stays registered.
        if (playHistory)
        {
            mHistory.ForEach(x => x(tracker));
        }
    }

    /// <summary>
    /// Affects only later Add calls; trackers already registered are not touched.
    /// </summary>
    public static void ClearHistory()
    {
        mHistory.Clear();
    }
}
