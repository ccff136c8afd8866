/*
 * Static registry of the delegate holders that MessengerBase registers, so listeners can be
 * cleared across all of them at once, either entirely or for a single message name. Register
 * throws on null and ignores a holder that is already listed.
 */
using System;
using System.Collections.Generic;
using NorleTia.Collections;

namespace NorleTia.Messenger
{
    public static class MessageSystem
    {
        private static List<IDelegateHolder> _messengers = new List<IDelegateHolder>();

        internal static void Register(IDelegateHolder m)
        {
            if(m == null) throw new ArgumentNullException();
            if (!_messengers.Contains(m))
            {
                _messengers.Add(m);
            }
        }

        public static void ClearAllListeners()
        {
            foreach (var messenger in _messengers)
            {
                messenger.ClearAllListeners();
            }
        }

        public static void ClearListener(string name)
        {
            foreach (var messenger in _messengers)
            {
                messenger.ClearListener(name);
            }
        }
    }
}
