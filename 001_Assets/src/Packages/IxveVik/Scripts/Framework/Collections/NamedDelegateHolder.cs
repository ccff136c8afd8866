/*
 * Keeps multicast delegates by name. All listeners added under a name are combined into one
 * TDelegateType delegate, which GetListener returns to be invoked.
 */
using System;
using System.Collections.Generic;

namespace NorleTia.Collections
{
    public class NamedDelegateHolder<TDelegateType> : IDelegateHolder where TDelegateType : class
    {
        private readonly Dictionary<string, Delegate> _listeners = new Dictionary<string, Delegate>();

        public void AddListener(string name, TDelegateType function)
        {
            Delegate current;
            _listeners.TryGetValue(name, out current);
            // A new name has a null current, and Combine with null yields just the function. The
            // cast goes through object because TDelegateType is only constrained to class.
            _listeners[name] = Delegate.Combine(current, (Delegate)(object)function);
        }

        public bool RemoveListener(string name, TDelegateType function)
        {
            Delegate current;
            if (!_listeners.TryGetValue(name, out current))
            {
                return false;
            }
            var rest = Delegate.Remove(current, (Delegate)(object)function);
            // Delegate.Remove hands back the same delegate when the function is not in its list,
            // and that case reports false.
            if (rest == current)
            {
                return false;
            }
            // Removing the last function leaves null, and the name is then dropped so no empty
            // entries remain.
            if (rest == null)
            {
                _listeners.Remove(name);
            }
            else
            {
                _listeners[name] = rest;
            }
            return true;
        }

        public TDelegateType GetListener(string name)
        {
            Delegate current;
            return _listeners.TryGetValue(name, out current) ? current as TDelegateType : null;
        }

        public void ClearAllListeners()
        {
            _listeners.Clear();
        }

        public void ClearListener(string name)
        {
            _listeners.Remove(name);
        }
    }
}
