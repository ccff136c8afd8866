/*
 * Base for senders that deliver error reports one at a time, oldest first. Data is passed to Send
 * only when the subclass is ready and nothing is in flight. The head stays queued until
 * OnSendComplete dequeues it and moves on; ResetState leaves it in place to be sent again.
 */
using System.Collections.Generic;

namespace NorleTia.ErrorHandling
{
	public abstract class QueueExceptionSender : IExceptionSender
	{
		private Queue<Dictionary<string, object>> _storage;
		private bool _isSendingNow;

		protected abstract bool isReadyToSend { get; }

		public QueueExceptionSender()
		{
			_storage = new Queue<Dictionary<string, object>>();
		}
		
		public void SendException(Dictionary<string, object> data)
		{
			AddSendData(data);
		}

		protected void AddSendData(Dictionary<string, object> data)
		{
			_storage.Enqueue(data);
			SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(TryToSendNextData);
		}

		protected void TryToSendNextData()
		{
			if (!isReadyToSend || _isSendingNow)
			{
				return;
			}

			if (_storage.Count > 0)
			{
				_isSendingNow = true;
				Send(_storage.Peek());
			}
		}

		protected abstract void Send(Dictionary<string, object> data);

		protected void ResetState()
		{
			_isSendingNow = false;
		}

		protected void OnSendComplete()
		{
			// Ignored when no send is in flight, so a stray completion cannot drop an unsent item.
			if (!_isSendingNow)
			{
				return;
			}

			_storage.Dequeue();
			_isSendingNow = false;
			TryToSendNextData();
		}
	}
}
