/*
 * Turns a stream of finger positions on a grid into batched path events for one gesture at a time.
 * StartMove opens the gesture, and ContinueMove appends points. The per-frame Update sends pending
 * steps by time, and EndMove sends what is left and then reports the whole gesture. _points holds
 * the segment not yet sent, while _overallPath collects every accepted point of the gesture.
 * OnMoveStart fires at most once per gesture and always before any OnMove, and points outside the
 * configured dimensions are dropped.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace M3.Controller
{
	public class FingerMovementListener
	{
		private readonly int _maximumSteps;
		private readonly double _minimumInterval;
		private readonly List<Point> _points = new List<Point>(2);
		private readonly List<Point> _overallPath = new List<Point>(2);
		private Stopwatch _timeFromLastEvent;
		private bool _onMoveStartedCalled;
		private int _width = int.MaxValue;
		private int _heidth = int.MaxValue;
		/// <summary>
		/// With one step and a zero interval, any added step or any elapsed time after the start
		/// event is enough to send an event.
		/// </summary>
		public FingerMovementListener() : this(1, 0d) {}

		/// <summary>
		///   <para>Auto send user movement batch after N cells passed.</para>
		/// </summary>
		/// <param name="maximumSteps"></param>
		/// <param name="minimumInterval"></param>
		public FingerMovementListener(int maximumSteps, double minimumInterval)
		{
			_maximumSteps = maximumSteps;
			_minimumInterval = minimumInterval;
		}

		public bool isMoving { get; private set; }

		public void StartMove(Point startPoint)
		{
			if (isMoving) throw new InvalidOperationException("Already moving");
			// Leftover points mean the previous gesture was neither ended nor interrupted.
			if (_points.Count != 0) throw new InvalidOperationException("Points not empty.");
			_overallPath.Clear();
			_onMoveStartedCalled = false;
			isMoving = true;
			// If the start point is rejected, OnMoveStart is deferred; GenerateEvents later fires
			// it with the first accepted point.
			if (TryAddPoint(startPoint))
			{
				FireOnMoveStart(startPoint);
			}
		}

		private void FireOnMoveStart(Point startPoint)
		{
			if (_onMoveStartedCalled) throw new InvalidOperationException("Already called");
			_onMoveStartedCalled = true;
			OnMoveStart.Fire(startPoint);
			// The interval for time-based sending is measured from this start event.
			_timeFromLastEvent = Stopwatch.StartNew();
		}

		public void InterruptStartMove()
		{
			if (!isMoving) throw new InvalidOperationException("Is not moving");
			// Interrupting is only allowed while the start point alone is held and nothing beyond
			// it was sent.
			if (_points.Count != 1) throw new InvalidOperationException("Called not from start");
			isMoving = false;
			_points.Clear();
			_overallPath.Clear();
			_timeFromLastEvent = null;
			_onMoveStartedCalled = false;
		} 

		bool IsValidPoint(Point point)
		{
			if (point.x < 0) return false;
			if (point.y < 0) return false;
			// With the default int.MaxValue bounds, only negative coordinates are rejected until
			// SetupDimensions is called.
			if (point.x >=_width) return false;
			if (point.y >= _heidth) return false;
			return true;
		}

		public void SetupDimensions(int width, int heigth)
		{
			_width = width;
			_heidth = heigth;
		}

		public void ResetDimensions()
		{
			_width = int.MaxValue;
			_heidth = int.MaxValue;
		}

		public void ContinueMove(Point point)
		{
			if (!isMoving) throw new InvalidOperationException("Moving not started");
			// A rejected point changes nothing, so no event check is made for it.
			if (!TryAddPoint(point)) return;
			if (NeedFireEvent())
			{
				GenerateEvents();
			}
		}

		private bool TryAddPoint(Point point)
		{
			if (!IsValidPoint(point)) return false;
			var added = _points.TryAddNeibourToTail(point);
			if (added)
			{
				_overallPath.TryAddNeibourToTail(point);
			}
			return added;
		}

		public PointsPath EndMove()
		{
			if (!isMoving) throw new InvalidOperationException("Moving not started");
			isMoving = false;
			// Count above one means at least one step is still unsent beyond the point kept from
			// the last OnMove.
			if (_points.Count > 1) // i.e. last range
				GenerateEvents();
			var path = new PointsPath(_overallPath);
			// The returned path is a second PointsPath built from the one the OnMoveEnd handlers
			// receive.
			var result = new PointsPath(path);
			OnMoveEnd.Fire(path);
			_points.Clear();
			_overallPath.Clear();
			_timeFromLastEvent = null;
			_onMoveStartedCalled = false;
			return result;
		}

		private bool NeedFireEvent()
		{
			if (!isMoving) throw new InvalidOperationException("Moving not started");
			// Example with maximumSteps 1: holding two points, which is one step, triggers an
			// event.
			if (_points.Count > _maximumSteps) return true;
			// The stopwatch is null until OnMoveStart has fired, so only the step count can
			// trigger before then.
			if (_timeFromLastEvent == null) return false;
			return _timeFromLastEvent.Elapsed.TotalSeconds > _minimumInterval;
		}

		private void GenerateEvents()
		{
			if (!_onMoveStartedCalled)
			{
				// The first event of a deferred gesture is only the start notification; the
				// pending points go out on the next trigger.
				FireOnMoveStart(_points[0]);
				return;
			}
			FireOnMove();
		}

		private void FireOnMove()
		{
			// The path is built before trimming so that it includes every pending point.
			var path = new PointsPath(_points);
			// All points but the last are dropped, so the next segment starts where this one
			// ended. For example, [A,B,C] sends A-B-C and keeps [C].
			_points.RemoveRange(0, _points.Count - 1);
			OnMove.Fire(path);
			_timeFromLastEvent = Stopwatch.StartNew();
		}

		internal void Update()
		{
			if (!isMoving) return;
			if (_timeFromLastEvent != null)
			{
				// Sending is held back until the minimum interval has passed since the last event.
				if (_timeFromLastEvent.Elapsed.TotalSeconds < _minimumInterval)
				{
					return;
				}
			}
			// A single point is not a step, so there is nothing to send yet.
			if (_points.Count < 2) return;
			GenerateEvents();
		}

		public event Action<Point> OnMoveStart;
		public event Action<PointsPath> OnMove;
		public event Action<PointsPath> OnMoveEnd;
	}
}
