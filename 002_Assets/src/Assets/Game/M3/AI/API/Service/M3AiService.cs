/*
 * Wires the match-3 solver to the network. Incoming task notifications reach TaskListener through
 * the communicator subscription, TaskSolver runs them on worker threads, and ResultSender sends
 * the answers back over the same communicator. PendTask feeds a task in directly with a consumer
 * chosen by the caller.
 */
using System;
using NorleTia;
using JetBrains.Annotations;
using Model;

namespace M3.AI.API.Service {
	public class M3AiService : IDisposable {
		private readonly ICommunicator _communicator;
		private readonly TaskListener _taskListener;
		private readonly TaskSolver _taskSolver;

		public M3AiService([NotNull] ICommunicator communicator) {
			Log.Trace("[M3AiService] Created");

			_communicator = communicator;
			var resultSender = new ResultSender(communicator);
			_taskListener = new TaskListener();
			_taskSolver = new TaskSolver(_taskListener, resultSender);
			_communicator.Subscribe(_taskListener);
		}

		public void PendTask([NotNull] ITask task, [NotNull] IResultConsumer result) {
			if (task == null) {
				throw new ArgumentNullException("task");
			}
			if (result == null) {
				throw new ArgumentNullException("result");
			}

			_taskSolver.SolveTask(task, result);
		}

		public void Dispose() {
			Log.Trace("[M3AiService] Disposed");

			// Unsubscribing first stops new network tasks from arriving before the solver is
			// disposed and its threads are joined.
			_communicator.Unsubscribe(_taskListener);
			if (_taskSolver != null) {
				_taskSolver.Dispose();
			}
		}
	}
}
