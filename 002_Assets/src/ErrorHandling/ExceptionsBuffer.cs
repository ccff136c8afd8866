/*
 * Queues exception records and delivers them from a coroutine while keeping a file copy.
 * SendException adds each record to the in-memory queue and appends it to storage. Once the sender
 * is ready, the worker sends one record every 0.2 seconds and deletes the file after the queue
 * empties following a send. The constructor reloads earlier records from the file, and Dispose
 * stops the worker and writes any unsent records back.
 */
namespace ErrorHandling
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using NorleTia;
    using NorleTia.ErrorHandling;
    using JetBrains.Annotations;
    using UnityEngine;
    using Object = UnityEngine.Object;

    public class ExceptionsBuffer : IExceptionSender, IDisposable
    {
        #region Fields

        [NotNull]
        private readonly ExceptionInfoSender _sender;

        [NotNull]
        private readonly ExceptionsStorage _storage;

        private readonly Queue<Dictionary<string, object>> _notProcessedQueue = new Queue<Dictionary<string, object>>();

        /// <summary>
        /// Null after Dispose; the worker's finally block reads it to decide whether to restart
        /// itself.
        /// </summary>
        private Coroutine _worker;

        #endregion

        #region Constructors

        public ExceptionsBuffer([NotNull] ExceptionInfoSender sender, [NotNull] ExceptionsStorage storage)
        {
            if (sender == null)
                throw new ArgumentNullException("sender");
            if (storage == null)
                throw new ArgumentNullException("storage");

            _sender = sender;
            _storage = storage;

            // Started before RestoreAll, but the coroutine's opening yield return null means
            // nothing is dequeued until the restored records are already queued.
            _worker = CoroutineHelper.Start(BackgroundWorkerCoroutine());

            RestoreAll();
        }

        #endregion

        #region Public methods

        public void Dispose()
        {
            if (_worker == null)
                return;

            Coroutine worker = _worker;
            // Cleared before stopping so that the worker's finally block, if it runs, does not
            // start a replacement.
            _worker = null;

            CoroutineHelper.Stop(worker);

            if (_notProcessedQueue.Count == 0)
                return;

            Log.Trace("Save to JSON Store");

            var items = new List<object>(_notProcessedQueue.Select(x => x));

            // Overwrites the file with exactly the unsent records, restored ones included.
            _storage.Store(items);
        }

        public void SendException(Dictionary<string, object> data)
        {
            _notProcessedQueue.Enqueue(data);
            _storage.AddToStore(data);
        }

        #endregion

        #region Class Methods

        private void RestoreAll()
        {
            List<object> items = _storage.Restore();
            items.ForEach(x => _notProcessedQueue.Enqueue((Dictionary<string, object>)x));
        }

        private IEnumerator BackgroundWorkerCoroutine()
        {
            yield return null;
            try
            {
                IEnumerator worker = BackgroundWorker();
                while (worker.MoveNext())
                {
                    yield return worker.Current;
                }
            }
            finally
            {
                // Если прервали - ищем замену !
                if (_worker != null)
                {
                    Log.Trace("Restore worker.");

                    // Runs when iteration ends by an exception or a stop while the buffer is still
                    // active, so reporting resumes in a fresh coroutine.
                    _worker = CoroutineHelper.Start(BackgroundWorkerCoroutine());
                }
            }
        }

        private IEnumerator BackgroundWorker()
        {
            bool processed = false;
            while (true)
            {
                if (!_sender.isReady)
                {
                    yield return null;
                    continue;
                }

                if (_notProcessedQueue.Count == 0)
                {
                    // The file is deleted only when at least one record was sent since the last
                    // clear, so an idle, empty queue does not touch the disk every frame.
                    if (processed)
                    {
                        Log.Trace("Clear E Store");

                        processed = false;
                        _storage.Clear();
                    }

                    yield return null;
                    continue;
                }

                var exceptionInfo = _notProcessedQueue.Dequeue();

                _sender.SendException(exceptionInfo);

                processed = true;

                yield return new WaitForSeconds(0.2f);//Каждые 0.2 секунды будем пытаться отправать репорты на сервер
            }
            // ReSharper disable once IteratorNeverReturns
        }

        #endregion
    }
}
