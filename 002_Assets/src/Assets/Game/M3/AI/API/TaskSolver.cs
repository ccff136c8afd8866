/*
 * Runs match-3 solve jobs on two background threads fed by a WaitingQueue of actions, and each
 * action receives its thread's own DeviceInfo. Jobs arrive from the producer's OnTask event or
 * from SolveTask; they run Solve and report straight to a result consumer. Exceptions are caught
 * and queued, and a Unity coroutine logs them and runs any queued result actions. Dispose stops
 * the threads by enqueueing one null end mark per thread and joining them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using NorleTia;
using JetBrains.Annotations;
using ThreadSafe;
using Debug = System.Diagnostics.Debug;
using Stopwatch = System.Diagnostics.Stopwatch;
using Thread = System.Threading.Thread;

namespace M3.AI.API {
	public class TaskSolver : IDisposable {
		readonly WaitingQueue<Action<DeviceInfo>> _queue = new WaitingQueue<Action<DeviceInfo>>();
		private const int THREADS_COUNT = 2;
		readonly Thread[] _thread = new Thread[THREADS_COUNT];
		readonly Queue<Action> _resultQueue = new Queue<Action>();
		readonly Queue<Exception> _exceptionQueue = new Queue<Exception>();
		readonly IResultConsumer _consumer;
		readonly ITaskProduser _produser;
		UnityEngine.Coroutine _resultSenderCoroutine;
		/// <summary>
		/// Null marks the end of work and a worker that receives it returns, so a real job must
		/// never be null.
		/// </summary>
		private static readonly Action<DeviceInfo> EndOfThreadMark = null;

		public TaskSolver(ITaskProduser produser, IResultConsumer consumer) {

			_produser = produser;
			_consumer = consumer;
			_produser.OnTask += OnTask;

			// Loads the solver's pattern table once, on the constructing thread, before any worker
			// can call FindSolution.
			AiAdapter.EnsureInitialized();

			_resultSenderCoroutine = CoroutineHelper.Start(ResultSender());
			for (int i = 0; i < _thread.Length; ++i) {
				_thread[i] = CreateAndStartThread();
			}
		}

		private void EnsureThreadIsInWorkingState() {
			for (int i = 0; i < _thread.Length; ++i) {
				Thread thread = _thread[i];
				if (thread.IsAlive) {
					return;
				}
				Log.WarningWitoutStack("[TaskSolver] Thread was found as dead, restart it.");
				_thread[i] = CreateAndStartThread();
			}
		}

		Thread CreateAndStartThread() {
			var thread = new Thread(ThreadFunction);
			thread.Start();
			return thread;
		}

		public void Dispose() {
			var resultSenderCoroutine = _resultSenderCoroutine;
			// Clearing the field first keeps ResultSender's finally block from restarting the
			// coroutine once it is stopped.
			_resultSenderCoroutine = null;

			_produser.OnTask -= OnTask;
			// One mark is queued per thread. Jobs already queued sit ahead of the marks in FIFO
			// order, so Join waits for them to finish.
			_thread.ForEach(t => _queue.Enqueue(EndOfThreadMark));

			_thread.ForEach(t => t.Join());

			CoroutineHelper.Stop(resultSenderCoroutine);
		}

		/// <summary>
		/// Goal lists are tried in order, and the first non-null path is reported together with the
		/// list that produced it. NoResult is sent only if every list fails.
		/// </summary>
		static void Solve(ITask task, IResultConsumer consumer, DeviceInfo deviceInfo) {
			var watch = Stopwatch.StartNew();
			
			foreach (var goal in task.goals) {
				Log.Trace("[TaskSolver] Solve task " + SerializeGoal(goal));
				PointsPath path = AiAdapter.FindSolution(task.field, goal, task.settings);
				if (path == null) {
					Log.Trace("[TaskSolver] Result is null");
					continue;
				}
				Log.Trace("[TaskSolver] Result is " + path);
				consumer.Result(task.token, path, goal, deviceInfo, watch.Elapsed.TotalSeconds, task.timeFromDataReceived);
				return;
			}
			consumer.NoResult(task.token, deviceInfo, watch.Elapsed.TotalSeconds, task.timeFromDataReceived);
			return;
		}

		/// <summary>
		/// Exceptions from solving or from the consumer go to onException instead of ending the
		/// worker thread.
		/// </summary>
		static void SolveSafe(ITask task, IResultConsumer consumer, DeviceInfo deviceInfo, Action<Exception> onException) {
			try {
				Solve(task, consumer, deviceInfo);
			} catch (Exception e) {
				onException(e);
			}
		}

		IEnumerator ResultSender() {
			try {
				for (;;) {
					yield return new UnityEngine.WaitForSeconds(1.0f);
					// Each frame, queued exceptions are logged first and then queued result
					// actions run in FIFO order.
					while (true) {
						if (_consumer.isReady == false) {
							yield return null;
						}
						bool failed = false;
						lock (_exceptionQueue) {
							while (_exceptionQueue.Count != 0) {
								try {
									Log.WriteException(_exceptionQueue.Dequeue(), false);
								}
								catch (Exception exc) {
									//got problems while writing exception, try log new exception and go to top level handling
									try {
										Log.WriteException(exc, false);
									}
									catch {
									}
									failed = true;
									break;
								}
							}
						}
						if (failed) break;
						lock (_resultQueue) {
							while (_resultQueue.Count != 0) {
								// The action is peeked rather than dequeued before running, so a
								// failing action stays at the head and is retried after the outer
								// loop's next one-second wait.
								var action = _resultQueue.Peek();
								try {
									action();
									_resultQueue.Dequeue();
								}
								catch (Exception exc) {
									//got problems while handling result, try log new exception and go to top level handling
									try {
										Log.WriteException(exc, false);
									}
									catch {
									}
									failed = true;
									break;
								}
							}
						}
						if (failed) break;
						yield return null;
					}
				}
			}
			finally {
				//if wait was broken by exception, just restart the loop.
				if (_resultSenderCoroutine != null)
					_resultSenderCoroutine = CoroutineHelper.Start(ResultSender());
			}
		}

		void ThreadFunction() {
			// The first benchmark runs and is discarded; only the second DeviceInfo is kept for
			// this thread's jobs.
			GC.KeepAlive(new DeviceInfo());
			DeviceInfo deviceInfo = new DeviceInfo();
			while (true) {
				Action<DeviceInfo> task;
				// After 10 seconds with nothing queued the call times out and the loop simply
				// waits again.
				if (!_queue.Dequeue(10000, out task)) {
					//just idle loop
					continue;
				}
				if (task == null) {
					return;
				}
				task(deviceInfo);
			}
		}

		void OnResult(Action result) {
			lock (_resultQueue) {
				_resultQueue.Enqueue(result);
			}
		}

		void OnException(Exception e) {
			lock (_exceptionQueue) {
				_exceptionQueue.Enqueue(e);
			}
		}

		public void SolveTask(ITask task, IResultConsumer resultConsumer) {
			_queue.Enqueue(deviceInfo => SolveSafe(task, resultConsumer, deviceInfo, OnException));
			EnsureThreadIsInWorkingState();
		}

		/// <summary>
		/// Network tasks use the consumer given at construction, while SolveTask uses the caller's
		/// consumer.
		/// </summary>
		void OnTask(ITask obj) {
			_queue.Enqueue(deviceInfo => SolveSafe(obj, _consumer, deviceInfo, OnException));
			EnsureThreadIsInWorkingState();
		}

		private static string SerializeGoal(IList<Goal> goals) {
			string result = string.Empty;
			foreach (var goal in goals)
				result += goal.Serialize();
			return result;
		}
	}
}
