/*
 * Fans analytics events out to every registered tracker and keeps a short replay log, so trackers
 * added later still receive recent events. Helper methods build each event's parameters from a
 * clone of the shared global parameters (set through the PutGlobal methods and SetUserId), add
 * event-specific keys and pass the result to LogEvent. LogEvent calls every tracker in
 * registration order, guarding each call so that one failing tracker neither stops the rest nor
 * reaches the caller, and then stores the call in the history queue. AddTracker replays that queue
 * into the new tracker, oldest event first.
 */
using System;
using System.Collections.Generic;
using NorleTia.Data;

namespace NorleTia.Analytics {
  public static class TrackGameEvent {
    /// <summary>
    /// Trackers are kept in registration order, and AddTracker does no duplicate check, so a
    /// tracker added twice receives each event twice; ContainsTracker lets callers test before
    /// adding.
    /// </summary>
    private static readonly List<IGameEventsTracker> _trackers = new List<IGameEventsTracker>();

    /// <summary>
    /// Each entry is the closure built by LogEvent, which captures the event name and the same
    /// parameters object, so a replay delivers that object rather than a rebuilt one.
    /// </summary>
    private static readonly Queue<Action<IGameEventsTracker>> _history = new Queue<Action<IGameEventsTracker>>();

    private const int MAX_HISTORY_SIZE = 100;

    private static readonly Parcel _globalParameters = new Parcel();

    /// <summary>
    /// Catches and logs any exception from a tracker so that LogEvent can go on to the next
    /// tracker.
    /// </summary>
    private static void LogEventSafe(IGameEventsTracker tracker, string name, IParcel parameters) {
      try {
        tracker.LogEvent(name, parameters);
      }
      catch (Exception e) {
        Log.WriteException(e);
      }
    }

    /// <summary>
    /// Sends the parameters exactly as given; unlike the Log helpers below, it adds no global
    /// parameters of its own.
    /// </summary>
    public static void LogEvent(string name, IParcel parameters) {
      Action<IGameEventsTracker> logEvent = (tracker) => { LogEventSafe(tracker, name, parameters); };
      _trackers.ForEach(logEvent);
      SaveForHistory(logEvent);
    }

    /// <summary>
    /// Enqueues first and trims once the count reaches MAX_HISTORY_SIZE, so the queue holds at most
    /// 99 events: the 100th enqueue brings the count to 100 and drops the oldest.
    /// </summary>
    private static void SaveForHistory(Action<IGameEventsTracker> logEvent) {
      _history.Enqueue(logEvent);
      if (_history.Count >= MAX_HISTORY_SIZE) {
        _history.Dequeue();
      }
    }

    public static void AddTracker(IGameEventsTracker tracker, bool playHistory = true) {
      if (tracker == null) {
        throw new ArgumentNullException("tracker");
      }
      _trackers.Add(tracker);
      if (!playHistory) {
        return;
      }
      // Replays only into the new tracker; trackers registered earlier are not called again.
      _history.ForEach((logEvent) => { logEvent(tracker); });
    }

    public static bool ContainsTracker(IGameEventsTracker tracker) {
      return _trackers.Contains(tracker);
    }

    public static void PutGlobalString(string key, string value) {
      _globalParameters.PutString(key, value);
    }

    public static void PutGlobalInteger(string key, long value) {
      _globalParameters.PutInteger(key, value);
    }

    public static void PutGlobalReal(string key, double value) {
      _globalParameters.PutReal(key, value);
    }

    /// <summary>
    /// A null or empty id removes the user_id key from the global strings, so later events carry no
    /// user id; any other value is stored under user_id.
    /// </summary>
    public static void SetUserId(string userId) {
      if (userId.IsNullOrEmpty()) {
        _globalParameters.strings.Remove("user_id");
        return;
      }

      _globalParameters.PutString("user_id", userId);
    }

    public static void LogShowScreen(string screenName) {
      Parcel parameters = _globalParameters.Clone();
      parameters.PutString("scene_name", screenName);
      LogEvent("show_screen", parameters);
    }

    public static void LogShowWindow(string sceneName, string windowName) {
      Parcel parameters = _globalParameters.Clone();
      parameters.PutString("scene_name", sceneName);
      parameters.PutString("value", windowName);
      LogEvent("show_window", parameters);
    }

    public static void LogInAppPurchase(string itemId, int quantity, double revenue, string currency, string transactionId) {
      // The purchase fields are written through ParametersInAppPurchase onto the cloned global
      // parameters, with revenue going into its price field, and its bundle is what gets logged.
      ParametersInAppPurchase param = new ParametersInAppPurchase(_globalParameters.Clone());
      param.itemId = itemId;
      param.quantity = quantity;
      param.price = revenue;
      param.currency = currency;
      param.transactionId = transactionId;
      LogEvent("ecommerce_purchase", param.bundle);
    }

    public static void LogLevelUp(long level) {
      Parcel parameters = _globalParameters.Clone();
      parameters.PutInteger("level", level);
      LogEvent("level_up", parameters);
    }

    public static void LogTargetLevelReached() {
      Parcel parameters = _globalParameters.Clone();
      LogEvent("target_level_reached", parameters);
    }

    public static void LogTutorialComplete() {
      Parcel parameters = _globalParameters.Clone();
      LogEvent("tutorial_complete", parameters);
    }

    public static void LogAppOpen() {
      Parcel parameters = _globalParameters.Clone();
      LogEvent("app_open", parameters);
    }

    public static void LogLogin() {
      Parcel parameters = _globalParameters.Clone();
      LogEvent("login", parameters);
    }

    public static void LogSecondSession() {
      Parcel parameters = _globalParameters.Clone();
      LogEvent("second_session", parameters);
    }

    public static void LogFirstUsersReward() {
      Parcel parameters = _globalParameters.Clone();
      LogEvent("first_users_reward", parameters);
    }

    public static void LogAdditionalTutorialStart() {
      Parcel parameters = _globalParameters.Clone();
      LogEvent("additional_tutorial_start", parameters);
    }

    public static void LogAdditionalTutorialFinish() {
      Parcel parameters = _globalParameters.Clone();
      LogEvent("additional_tutorial_finish", parameters);
    }
  }
}
