/*
 * Tracks one finger drag for live display. StartMove opens it, and each ContinueMove stores a copy
 * of a partial path and raises OnContinueMove. EndMove raises OnEndMove with the overall path
 * advanced past the parts already reported, then resets. InterruptStartMove cancels a drag only
 * before any partial path was sent. Calls out of this order throw InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace M3.Controller
{
    public class FingerPathForLiveView
    {
        public bool isStarted
        {
            get { return _startPoint != null; }
        }

        public event Action<PointsPath> OnContinueMove;

        public event Action<PointsPath> OnEndMove;

        public void StartMove(Point startPoint)
        {
            if (isStarted) throw new InvalidOperationException("Already started.");
            _startPoint = startPoint;
            _pathParts.Clear();
        }

        public void ContinueMove(PointsPath pathObject)
        {
            if (!isStarted) throw new InvalidOperationException("Not started.");
            _pathParts.Add(new PointsPath(pathObject));
            OnContinueMove.Fire(pathObject);
        }

        public void EndMove(PointsPath overallMove)
        {
            if (!isStarted) throw new InvalidOperationException("Not started.");

            var normalisedMove = new PointsPath(overallMove);
            // Advances the copy once for each unit of the stored parts' Count; e.g. parts with
            // Count 2 and 1 advance it 3 times, so listeners get only the unreported rest.
            for (var c = _pathParts.Sum(x => x.Count); c != 0; c--) normalisedMove.MakeStep();
            OnEndMove.Fire(normalisedMove);

            _startPoint = null;
            _pathParts.Clear();
        }

        public void InterruptStartMove()
        {
            if (!isStarted) throw new InvalidOperationException("Not started.");
            if (_pathParts.Count > 0) throw new InvalidOperationException("Some events already sent.");

            _startPoint = null;
            _pathParts.Clear();
        }

        #region private
        private Point? _startPoint;

        private readonly List<PointsPath> _pathParts = new List<PointsPath>();
        #endregion
    }
}
