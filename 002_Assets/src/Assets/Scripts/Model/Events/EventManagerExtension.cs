/*
 * Queries the manager's active events by type; OfType drops events of other types and nulls,
 * results are lazy, and the single-event forms return the first match or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Model.Events
{
    public static class EventManagerExtension
    {
        public static IEnumerable<T> GetEvents<T>(this IEventManager manager) where T : class
        {
            return manager.activeEvents.OfType<T>();
        }

        /// <summary>
        /// The predicate runs only on events already cast to T.
        /// </summary>
        public static IEnumerable<T> GetEvents<T>(this IEventManager manager, Func<T, bool> predicate)
            where T : class
        {
            return manager.activeEvents.OfType<T>().Where(predicate);
        }

        public static T GetEvent<T>(this IEventManager manager) where T : class
        {
            return manager.activeEvents.OfType<T>().FirstOrDefault();
        }

        public static T GetEvent<T>(this IEventManager manager, Func<T, bool> predicate) where T : class
        {
            return manager.activeEvents.OfType<T>().FirstOrDefault(predicate);
        }
    }
}
