/*
 * One AI job: a field, goal lists, settings, a token and a stopwatch named for time since data
 * arrived.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace M3.AI.API {
	public interface ITask {
		Field field { get; }
		List<IList<Goal>> goals { get; }
		AISettings settings { get; }
		Token token { get; }
		Stopwatch timeFromDataReceived { get; }
	}
}
