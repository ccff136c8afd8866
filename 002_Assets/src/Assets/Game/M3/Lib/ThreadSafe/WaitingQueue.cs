/*
 * Blocking FIFO queue. Enqueue adds an item under a lock on the inner queue and pulses one waiter,
 * and Dequeue waits on that same monitor until an item is available or the timeout passes. A
 * separate counter tracks the item count.
 */
using System.Collections.Generic;
using System.Threading;

namespace ThreadSafe {
	public class WaitingQueue<T> {
		private const int InitialCapacity = 16;
		Queue<T> _queue;
		int _queuedItemsCount;

		public WaitingQueue(int initialCapacity) {
			_queue = new Queue<T>(initialCapacity);
		}

		public WaitingQueue(
			System.Collections.Generic.IEnumerable<T> collection) {
			_queue = new Queue<T>(collection);
			_queuedItemsCount = _queue.Count;
		}

		public WaitingQueue()
			: this(InitialCapacity) {
		}

		public void Enqueue(T item) {
			lock (_queue) {
				_queue.Enqueue(item);
				Interlocked.Increment(ref _queuedItemsCount);
				Monitor.Pulse(_queue);
			}
		}

		/// <summary>
		/// Each wake-up that finds the queue empty starts a fresh full timeout wait. The method
		/// returns false with default(T) only when Monitor.Wait times out.
		/// </summary>
		public bool Dequeue(int millisecondsTimeout, out T item) {
			lock (_queue) {
				int queuedItemsCount;
				do {
					queuedItemsCount = Interlocked.Exchange(ref _queuedItemsCount, _queuedItemsCount);
					if (queuedItemsCount != 0) {
						item = _queue.Dequeue();
						Interlocked.Decrement(ref _queuedItemsCount);
						return true;
					}
				} while (Monitor.Wait(_queue, millisecondsTimeout));

				item = default(T);
				return false;
			}
		}

		public int Count {
			get {
				int count = 0;
				Interlocked.Exchange(ref count, _queuedItemsCount);
				return count;
			}
		}
	}
}
