/*
 * Keeps one static NamedDelegateHolder per closed delegate type, so MessengerBase<Action> and
 * MessengerBase<Action<int>> hold separate sets of named listeners. Each holder is registered with
 * MessageSystem when it is created. Every entry point calls Init first, which creates the holder
 * only if it is still null; the static constructor does the same.
 */
using System.Runtime.CompilerServices;
using NorleTia.Collections;

namespace NorleTia.Messenger
{
    public class MessengerBase<TDelegateType> where TDelegateType : class
    {
        static MessengerBase()
        {
            Init();
        }

        private static void Init()
        {
            if (_holder == null)
            {
                _holder = new NamedDelegateHolder<TDelegateType>();
                MessageSystem.Register(_holder);
            }
        }
        public static void AddListener(string name, TDelegateType function)
        {
            Init();
            _holder.AddListener(name, function);
        }

        public static bool RemoveListener(string name, TDelegateType function)
        {
            Init();
            return _holder.RemoveListener(name, function);
        }


        protected static TDelegateType GetListener(string name)
        {
            Init();
            return _holder.GetListener(name);
        }

        private static NamedDelegateHolder<TDelegateType> _holder;
    }
}
