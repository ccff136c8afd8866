/*
 * Counts nested Lock calls, so it stays locked until every Lock has a matching Unlock; an extra
 * Unlock throws.
 */
using System;

namespace M3.Animations
{
    internal class Lock : ILock
    {
        private int _locks;

        void ILock.Lock()
        {
            _locks = checked(_locks + 1);
        }

        void ILock.Unlock()
        {
            _locks = checked(_locks - 1);
            if (_locks < 0)
                throw new InvalidOperationException("Lock/Unlock not paired.");
        }

        public bool isLocked => _locks != 0;
    }
}
