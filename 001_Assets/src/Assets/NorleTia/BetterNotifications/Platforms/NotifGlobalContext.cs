/*
 * Holds one shared key/value context for the process and merges it with a per-call context. On a
 * duplicate key, the per-call value wins.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace NorleTia.BetterNotifications {
    internal static class NotifGlobalContext {
        private static readonly Dictionary<string, object> s_globalContext = new Dictionary<string, object>();

        internal static void UpdateGlobalContext(string key, object value) {
            s_globalContext[key] = value;
        }

        internal static void DeleteGlobalContextKey(string key) {
            s_globalContext.Remove(key);
        }

        internal static Dictionary<string, object> GetMergedContext(Dictionary<string, object> fresh) {
            if (s_globalContext == null && fresh == null) {
                return null;
            }

            // The global dictionary is assigned at startup and never replaced. A null fresh
            // therefore returns the shared global dictionary itself rather than a copy, and
            // writing to the result changes the global context.
            if (s_globalContext == null || fresh == null) {
                return s_globalContext ?? fresh;
            }

            // The global entries are copied first and then overwritten by the fresh ones. For
            // example, global {a:1, b:2} merged with fresh {b:3} gives {a:1, b:3}.
            var merged = new Dictionary<string, object>(s_globalContext);

            foreach (var pair in fresh) {
                merged[pair.Key] = pair.Value;
            }

            return merged;
        }
    }
}
