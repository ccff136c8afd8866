/*
 * Classifies an event by its two time spans: waiting while startThrough is positive, active once
 * startThrough reaches zero with time left, completed when remaining is zero or negative.
 */
using System;

namespace Model.Events
{
    public static class EventExtension
    {
        public static bool IsCompleted(this IEvent evt)
        {
            return evt.remaining <= TimeSpan.Zero;
        }

        public static bool IsActive(this IEvent evt)
        {
            return evt.startThrough <= TimeSpan.Zero && evt.remaining > TimeSpan.Zero;
        }

        public static bool IsWaitingForStart(this IEvent evt)
        {
            return evt.startThrough > TimeSpan.Zero;
        }
    }
}
