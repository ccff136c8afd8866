/*
 * Receives solver tasks as JSON-RPC notifications named "client.service.match3Solver.task". Each
 * payload is parsed into a SolverTask holding the token, board, settings and goal lists, and
 * OnTask is raised; TaskSolver subscribes to that event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using NorleTia;
using JetBrains.Annotations;
using Networking;

namespace M3.AI.API.Service {
	public class TaskListener : JsonRpcNotificationsHandler, ITaskProduser {
		public event Action<ITask> OnTask;

		public TaskListener() {
			On("client.service.match3Solver.task", ParseTaskAndFireEvent);
		}

		void ParseTaskAndFireEvent(ObjectOrArray obj) {
			Log.Trace("[TaskListener] Incoming task " + obj);
			Log.Trace("[TaskListener] Task solver started");
			OnTask.Fire(new SolverTask(obj));
		}

		class SolverTask : ITask {
			public SolverTask(IObject obj) {
				var idGame = obj.GetString("idGame");
				var token = obj.GetString("token");
				this.token = new Token(token, idGame);
				@field = ParseField(obj.GetObject("board"));
				// Settings keys are read from the top-level payload, and any missing key falls
				// back to its default.
				settings = AISettings.FromObjectOrDefault(obj);
				goals = ParseGoals(obj.GetArray("goals"));
				// The stopwatch starts after parsing, so totalSec in the result excludes parse
				// time.
				timeFromDataReceived = Stopwatch.StartNew();
			}

			public Field field { get; private set; }
			public List<IList<Goal>> goals { get; private set; }
			public AISettings settings { get; private set; }
			public Token token { get; private set; }
			public Stopwatch timeFromDataReceived { get; private set; }
		}

		public static Field ParseField([NotNull] IObject serialized) {
			if (serialized == null) {
				throw new ArgumentNullException("serialized");
			}
			// A missing width or height becomes 0; a value beyond int range throws
			// OverflowException.
			var width = checked((int)serialized.GetInt64("width", 0));
			var height = checked((int)serialized.GetInt64("height", 0));

			var fieldArray = serialized.GetArray("field");
			
			var field = new Field(width, height);
			foreach (var point in field.validPoints) {
				// The board array is column-major: the outer index is x and the inner index is y,
				// so cell (2,5) is field[2][5].
				field[point] = checked((Colors) fieldArray.GetArray(point.x).GetInt64(point.y));
			}
			return field;
		}

		/// <summary>
		/// Each inner array is one alternative goal list, and TaskSolver tries the lists in this
		/// order.
		/// </summary>
		public static List<IList<Goal>> ParseGoals(IArray array) {
			var goals = new List<IList<Goal>>();
			for (var i = 0; i < array.Count; i = checked(i+1)) {
				IArray goalsArr = array.GetArray(i);
				goals.Add(ParseGoal(goalsArr));
			}
			return goals;
		}

		public static IList<Goal> ParseGoal(IArray oneGoalArr) {
			return oneGoalArr.ParseAsList(o => new Goal(o));
		}
	}
}
