/*
 * Turns solver outcomes into "service.match3Solver.result" messages on the communicator. A success
 * carries status "ok" with the cursor point, the path string and the goal list that succeeded; a
 * failure carries status "error" when no goal list was solved. Both carry the token, timing,
 * benchmark figure and device id.
 */
using System;
using System.Collections.Generic;
using NorleTia;
using NorleTia.JSON;
using JetBrains.Annotations;
using Model;

namespace M3.AI.API.Service {
	public class ResultSender : IResultConsumer {
		private readonly ICommunicator _communicator;

		public ResultSender([NotNull] ICommunicator communicator) {
			if (communicator == null) {
				throw new ArgumentNullException("communicator");
			}
			_communicator = communicator;
		}

		/// <summary>
		/// When reached through TaskSolver.Solve this runs on a solver worker thread. solveSec
		/// covers solving only, while totalSec reads the task's own stopwatch, which is still
		/// running at send time.
		/// </summary>
		public void Result(Token token, PointsPath result, IEnumerable<Goal> goal, DeviceInfo deviceInfo, double solveSeconds, System.Diagnostics.Stopwatch timeFromDataReceived) {
			Log.Trace("[M3.Service] Result found: ({0}, {1}): {2}", result.currentPoint.x, result.currentPoint.y, result.ToRudlString());
			long mips = deviceInfo.Mips;
			_communicator.Send("service.match3Solver.result", new {
				status = "ok",
				token = token.token,
				gameId = token.gameId,
				x = result.currentPoint.x,
				y = result.currentPoint.y,
				rudlString = result.ToRudlString(),
				goalUsed = SerializeGoal(goal),
				solveSec = solveSeconds,
				mips = mips,
				totalSec = timeFromDataReceived.Elapsed.TotalSeconds,
				idDevice = DeviceId.id
			});
			Log.Trace("[ResultSender] Result was sent");
		}

		public void NoResult(Token token, DeviceInfo deviceInfo, double solveSeconds, System.Diagnostics.Stopwatch timeFromDataReceived) {
			long mips = deviceInfo.Mips;
			Log.Trace("[M3.Service] Result not found");
			_communicator.Send("service.match3Solver.result", new {
				status = "error",
				token = token.token,
				gameId = token.gameId,
				solveSec = solveSeconds,
				mips = mips,
				totalSec = timeFromDataReceived.Elapsed.TotalSeconds,
				idDevice = DeviceId.id
			});
			Log.Trace("[ResultSender] No result was sent");
		}

		/// <summary>
		/// TaskSolver's result coroutine polls this before draining its queues.
		/// </summary>
		public bool isReady {
			get { return _communicator.isConnected; }
		}

		/// <summary>
		/// Each Goal becomes one JSON element, in enumeration order.
		/// </summary>
		static IArray SerializeGoal(IEnumerable<Goal> goal) {
			var result = new JsonArray();
			goal.ForEach(g => result.Add(g.Serialize()));
			return result;
		}
	}
}
