/*
 * Schedules tutorials and plays regular ones one at a time. Initialize builds tutorials from the
 * registered templates. StartTrackEvents wires each incomplete tutorial's start trigger to
 * OnEventTriggered, which queues urgent tutorials straight on the action player and inserts the
 * rest into a priority-ordered pending list. Update then starts the first pending tutorial whose
 * extra condition holds and makes it current until CompleteCurrent runs. Calls must go
 * RegisterTutorial, Initialize, StartTrackEvents, and an execution context must be set before
 * anything plays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorleTia;
using JetBrains.Annotations;
using M3.Animations;
using UnityEngine;

namespace Tutorial.Base
{
	using TraceWriteLine = Action<string, object[]>;

	public class TutorialSystem<TGameController> : ITutorialSystem
	{
		public event Action<string> tutorialEvents;
		private class CurrentlyPlayedTutorial
		{
			public CurrentlyPlayedTutorial([NotNull] ITutorial tutorial)
			{
				if (tutorial == null) throw new ArgumentNullException("tutorial");
				this.tutorial = tutorial;
			}

			public ITutorial tutorial { get; private set; }

			public void ResetStartTrigger()
			{
				tutorial.whenStart.Reset();
			}
		}

		/// <summary>
		/// Insert keeps this list in descending priority, with newer entries ahead of older ones of
		/// equal priority.
		/// </summary>
		[NotNull] readonly List<ITutorial> _pendedTutorial = new List<ITutorial>();
		[NotNull] readonly List<ITutorial> _registeredTutorials = new List<ITutorial>();
		[NotNull] readonly List<ITutorialTemplate<TGameController>> _registeredTutorialTemplates =
			new List<ITutorialTemplate<TGameController>>();
		[NotNull] readonly Dictionary<string, ObjectOrArray> _tutorialHints = new Dictionary<string, ObjectOrArray>();

		/// <summary>
		/// Set only for non-urgent scenarios. While it is set, Update starts nothing.
		/// CompleteCurrent or Shutdown clears it.
		/// </summary>
		[CanBeNull] CurrentlyPlayedTutorial _currentlyPlayedTutorial;
		[CanBeNull] ITutorialExecutionContext _tutorialExecutionContext;

		/// <summary>
		/// Holds each scenario from the moment the player reaches it until it ends, so Shutdown
		/// disposes only the scenarios that are still running.
		/// </summary>
		[NotNull] readonly HashSet<IDisposable> _disposablesForShutdown = new HashSet<IDisposable>();
		/// <summary>
		/// Nothing in this class clears this flag, so after Shutdown both Update and
		/// OnEventTriggered return at once.
		/// </summary>
		bool _isShutdowned;

		public void RegisterTutorial([NotNull] ITutorialTemplate<TGameController> tutorial)
		{
			if (tutorial == null) throw new ArgumentNullException("tutorial");

			_registeredTutorialTemplates.Add(tutorial);
		}

		/// <summary>
		/// A second call throws only if the first call produced tutorials. With no templates the
		/// list stays empty and the check passes again. All start triggers are reset before
		/// tracking begins.
		/// </summary>
		public void Initialize(TGameController controller)
		{
			if (_registeredTutorials.Count != 0)
				throw new InvalidOperationException("Already registered");

			_registeredTutorials
				.AddRange(_registeredTutorialTemplates.Select(x => x.CreateTutorial(controller)));

			_registeredTutorials.ForEach(t => t.whenStart.Reset());
		}

		public ICollection<ITutorial> registeredTutorials
		{
			get { return _registeredTutorials; }
		}

		public ICompositeOfAnimations animationPlayerOvveride { get; set; }

		public void StartTrackEvents()
		{
			// Completed tutorials are skipped. Every handler is assigned before any trigger starts
			// listening, so a trigger that fires as soon as it subscribes already has its target.
			var targets = _registeredTutorials.Where(x => x.isNotCompleted).ToList();

			foreach (var tutorial in targets)
			{
				var closureTutor = tutorial;
				tutorial.whenStart.OnTrigger = () => OnEventTriggered(closureTutor);
			}

			targets.ForEach(x => x.whenStart.StartListenGameEvents());
		}

		public bool IsTutorialPlayedNow(string tutorialName)
		{
			if (_currentlyPlayedTutorial == null) return false;
			return _currentlyPlayedTutorial.tutorial.tutorialName == tutorialName;
		}

		public bool isTutorialRunning
		{
			get
			{
				if (_currentlyPlayedTutorial != null)
					return true;

				return _tutorialExecutionContext != null && _tutorialExecutionContext.isRunning;
			}
		}

		public void StopTrackEvents()
		{
			foreach (var tutorial in _registeredTutorials)
			{
				tutorial.whenStart.StopListenGameEvents();
				// Covers every registered tutorial, and nulling OnTrigger detaches
				// OnEventTriggered.
				tutorial.whenStart.OnTrigger = null;
			}
		}

		public void SetupExecutionContext([CanBeNull] ITutorialExecutionContext tutorialExecutionContext)
		{
			_tutorialExecutionContext = tutorialExecutionContext;
		}

		/// <summary>
		/// Starts at most one tutorial per call. Pending tutorials whose condition is false stay in
		/// the list, so with A (priority 5, false) and B (priority 2, true), B starts first. A pick
		/// that is already completed is removed and logged, and the call ends without trying the
		/// next one.
		/// </summary>
		public void Update()
		{
			if (_isShutdowned) return;
			if (_currentlyPlayedTutorial != null) return;
			if (_tutorialExecutionContext == null) return;
			var nextTutorial = _pendedTutorial.FirstOrDefault(t => t.additionalStartCondition.canStarted);
			if (nextTutorial == null) return;

			_pendedTutorial.Remove(nextTutorial);
			if (nextTutorial.isNotCompleted == false)
			{
				TutorialLog.Write("[TS] Skipped complete tutorial: {0}", nextTutorial.tutorialName);
				return;
			}

			EnqueueScenario(nextTutorial);
		}


		/// <summary>
		/// Urgent tutorials skip the pending list and never become current, so they are queued even
		/// while a regular tutorial plays. A recurring tutorial's trigger is reset before its
		/// scenario runs; a non-recurring one is reset only after the scenario ends.
		/// </summary>
		void EnqueueUrgentScenario([NotNull] ITutorial nextTutorial)
		{
			if (nextTutorial == null) throw new ArgumentNullException("nextTutorial");
			if (nextTutorial.urgentStart == false)
				throw new ArgumentException("Tutorial not urgent", "nextTutorial");

			if (_tutorialExecutionContext == null)
				throw new InvalidOperationException("_tutorialExecutionContext == null");

			if (nextTutorial.isNotCompleted == false) return;

			// When the override is set, it takes the scenario in place of the context's own
			// player.
			var actionPlayer = animationPlayerOvveride ?? _tutorialExecutionContext.actionPlayer;

			var urgent = actionPlayer.AppendSerial();

			if (nextTutorial.allowRecurring)
				nextTutorial.whenStart.Reset();

			var scenario = nextTutorial.scenarioBuilder.BuildScenario(_tutorialExecutionContext);

			urgent.AppendAction(() => _disposablesForShutdown.Add(scenario));
			urgent.AddAnimation(scenario);
			urgent.AppendAction(() => _disposablesForShutdown.Remove(scenario));

			if (nextTutorial.allowRecurring == false)
				urgent.AppendAction(() => nextTutorial.whenStart.Reset());

		}

		/// <summary>
		/// The scenario is built before any state changes, so if BuildScenario throws, no tutorial
		/// becomes current. CompleteCurrent is appended last, which clears the current tutorial
		/// only after the scenario ends.
		/// </summary>
		void EnqueueScenario(ITutorial nextTutorial)
		{
			if (_tutorialExecutionContext == null)
				throw new InvalidOperationException("_tutorialExecutionContext == null");

			var scenario = nextTutorial.scenarioBuilder.BuildScenario(_tutorialExecutionContext);
			_currentlyPlayedTutorial = new CurrentlyPlayedTutorial(nextTutorial);
			var target = _currentlyPlayedTutorial.tutorial;
			if (target.allowRecurring)
				_currentlyPlayedTutorial.ResetStartTrigger();

			var actionPlayer = animationPlayerOvveride ?? _tutorialExecutionContext.actionPlayer;
			var schenarioPlayer = actionPlayer.AppendSerial();

			schenarioPlayer.AppendAction(() => _disposablesForShutdown.Add(scenario));
			schenarioPlayer.AddAnimation(scenario);
			schenarioPlayer.AppendAction(() => _disposablesForShutdown.Remove(scenario));

			schenarioPlayer.AppendAction(CompleteCurrent);

			TutorialLog.Write("[TS] Begin: {0}", target.tutorialName);
			Funnel.InitializationFunnel.PostBreadcrumb("tutorial.started", target.tutorialName);
		}

		void CompleteCurrent()
		{
			// Guards against Shutdown having already cleared the current tutorial before this
			// queued action runs.
			if (_currentlyPlayedTutorial == null) return;
			var target = _currentlyPlayedTutorial.tutorial;
			if (target.allowRecurring == false)
				_currentlyPlayedTutorial.ResetStartTrigger();

			TutorialLog.Write("[TS] End: {0}", target.tutorialName);
			Funnel.InitializationFunnel.PostBreadcrumb("tutorial.ended", target.tutorialName);
			_currentlyPlayedTutorial = null;
		}

		/// <summary>
		/// A later call overwrites earlier data under the same name. GetDataHint returns null for
		/// an unknown name.
		/// </summary>
		public void SetupDataHint(string hintName, ObjectOrArray data)
		{
			_tutorialHints[hintName] = data;
		}

		public ObjectOrArray GetDataHint(string hintName)
		{
			ObjectOrArray result;
			return _tutorialHints.TryGetValue(hintName, out result) ? result : null;
		}

		public void TriggerEvent(string eventName)
		{
			if (tutorialEvents != null)
				tutorialEvents(eventName);
		}

		/// <summary>
		/// Unknown names and tutorials that are already completed are ignored. With duplicate
		/// names, only the first registered tutorial is marked.
		/// </summary>
		public void MarkTutorialAsCompleted(string name)
		{
			var target = _registeredTutorials.FirstOrDefault(x => x.tutorialName == name);

			if (target == null)
				return;

			if (target.isNotCompleted == false)
				return;

			target.MarkAsPlayed();
			Funnel.InitializationFunnel.PostBreadcrumb("tutorial.markAsPlayed", target.tutorialName);
		}

		void OnEventTriggered(ITutorial tutorial)
		{
			if (_isShutdowned) return;

			// The checks run in this order: completed, already pending, urgent, current. A
			// non-recurring tutorial that is playing is dropped, while a recurring one can be
			// pended again so it replays after the current run.
			if (tutorial.isNotCompleted == false)
			{
				TutorialLog.Write("[TS] Drop completed: {0}", tutorial.tutorialName);
				return;
			}

			if (_pendedTutorial.Contains(tutorial))
			{
				TutorialLog.Write("[TS] Drop pended: {0}", tutorial.tutorialName);
				return;
			}

			if (tutorial.urgentStart)
			{
				TutorialLog.Write("[TS] Pend urgent: {0}", tutorial.tutorialName);
				EnqueueUrgentScenario(tutorial);
				return;
			}


			if (_currentlyPlayedTutorial != null &&
				_currentlyPlayedTutorial.tutorial == tutorial &&
				tutorial.allowRecurring == false)
			{
				TutorialLog.Write("[TS] Drop current: {0}", tutorial.tutorialName);
				return;
			}

			TutorialLog.Write("[TS] Pend: {0}", tutorial.tutorialName);

			Insert(
				_pendedTutorial,
				tutorial,
				x => x.priority,
				x => x.substituteTutorialsWithLowerPriority,
				t =>
				{
					// Tutorials cut from the list get their trigger reset so they can fire again
					// later.
					t.whenStart.Reset();
					TutorialLog.Write("[TS] Remove with LP: {0}", t.tutorialName);
				});
		}


		/// <summary>
		/// With priorities [5, 3, 1], a new 3 lands at index 1, giving [5, 3new, 3, 1]. Then every
		/// entry after the first one flagged substituteTutorialsWithLowerPriority is removed, so a
		/// flagged 3new leaves [5, 3new]. The search covers the whole list, so an earlier flagged
		/// entry can cut the new one.
		/// </summary>
		static void Insert<T>(
			List<T> list,
			T next,
			Func<T, int> getPriority,
			Func<T, bool> needRemoveWithLower,
			Action<T> onRemoved)
		{
			var index = list.FindIndex(t => getPriority(t) <= getPriority(next));
			if (index < 0)
				list.Add(next);
			else
				list.Insert(index, next);

			var removableTaskIndex = list.FindIndex(x => needRemoveWithLower(x));
			if (removableTaskIndex >= 0)
			{
				list.GetRange(removableTaskIndex + 1, list.Count - removableTaskIndex - 1)
					.ForEach(onRemoved);

				list.RemoveRange(removableTaskIndex + 1, list.Count - removableTaskIndex - 1);
			}
		}

		public void DropPendedTutorials()
		{
			TutorialLog.Write("[TS] DropPendedTutorials");
			// Resetting the triggers lets the dropped tutorials fire again when their events
			// arrive.
			_pendedTutorial.ForEach(x => x.whenStart.Reset());
			_pendedTutorial.Clear();
		}

		public void Shutdown()
		{
			TutorialLog.Write("[TS] Shutdown");

			// The flag is set first so triggers that fire during teardown are ignored.
			_isShutdowned = true;
			StopTrackEvents();
			DropPendedTutorials();

			_disposablesForShutdown.ForEach(x => x.Dispose());
			_disposablesForShutdown.Clear();

			if (_currentlyPlayedTutorial != null)
			{
				var target = _currentlyPlayedTutorial.tutorial;
				// Does the trigger reset that CompleteCurrent would have done for a tutorial that
				// was cut short.
				if (target.allowRecurring == false)
					_currentlyPlayedTutorial.ResetStartTrigger();

				_currentlyPlayedTutorial = null;
			}

			if (_tutorialExecutionContext != null)
				_tutorialExecutionContext.Shutdown();

			// Every trigger is reset last, including those of completed tutorials.
			_registeredTutorials.ForEach(x => x.whenStart.Reset());
		}

		/// <summary>
		/// Позволяет синхронизоваться с проигрыванием обучения
		/// </summary>
		/// <param name="action">Делегат для совершения действия</param>
		public void SyncWithTutorial([NotNull] Action action)
		{
			if (action == null) throw new ArgumentNullException("action");
			// Without a context, the action runs immediately. Otherwise it is appended to the
			// context's action player, not to animationPlayerOvveride.
			if (_tutorialExecutionContext == null)
			{
				action();
				return;
			}

			_tutorialExecutionContext.actionPlayer.AppendAction(action);
		}

		/// <summary>
		/// Disposal performs a full Shutdown.
		/// </summary>
		public void Dispose()
		{
			Shutdown();
		}
	}
}
