/*
 * Describes one request to show a window of some WindowType and orders the request within the
 * queue. Lower priority values sort first. Urgency is folded into the priority, and queue arrival
 * order breaks ties.
 */
using System;

namespace NorleTia.WinSystem
{
    public abstract class BaseWindowInfo : IComparable<BaseWindowInfo>
    {
        /// <summary>
        /// Shared by all requests; each OnAddedToTheQueue call takes the next number, so
        /// earlier-queued requests of equal priority sort first.
        /// </summary>
        private static int s_QueueCounter = 0;
        private int m_QueueNumber;
        public abstract WindowType windowType { get; }
        public abstract bool isUrgent { get; }
        protected abstract bool isSingle { get; }

        /// <summary>
        /// Non-urgent requests get 10000 added, e.g. type priority 5 gives 5 when urgent or 10005
        /// otherwise, so urgent requests come first.
        /// </summary>
        public int priority
        {
            get
            {
                var p = windowType.priority;
                if (!isUrgent)
                {
                    p += 10000;
                }
                return p;
            }
        }

        /// <summary>
        /// Requires the same WindowType instance. If the other request is single, any two of that
        /// type match; otherwise IsEqual decides, by default only for the same object.
        /// </summary>
        public bool Equals(BaseWindowInfo info)
        {
            if (!ReferenceEquals(windowType, info.windowType))
            {
                return false;
            }
            if (info.isSingle)
            {
                return true;
            }
            return IsEqual(info);
        }

        public int CompareTo(BaseWindowInfo other)
        {
            if (priority < other.priority)
            {
                return -1;
            }
            else if (other.priority < priority)
            {
                return 1;
            }
            else if (m_QueueNumber < other.m_QueueNumber)
            {
                return -1;
            }
            else if (other.m_QueueNumber < m_QueueNumber)
            {
                return 1;
            }
            return 0;
        }

        public void OnAddedToTheQueue()
        {
            ++s_QueueCounter;
            m_QueueNumber = s_QueueCounter;
        }

        protected virtual bool IsEqual(BaseWindowInfo info)
        {
            return ReferenceEquals(this, info);
        }
    }

}
