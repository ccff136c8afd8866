/*
 * Receives the AI outcome for a task token: a path with goals, or no result, plus device info and
 * timings. isReady reports readiness.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace M3.AI.API {
	public interface IResultConsumer {
		void Result(Token token, PointsPath result, IEnumerable<Goal> goal, DeviceInfo deviceInfo, double solveSeconds, Stopwatch timeFromDataReceived);

		void NoResult(Token token, DeviceInfo deviceInfo, double solveSeconds, Stopwatch timeFromDataReceived);

		bool isReady { get; }
	}
}
