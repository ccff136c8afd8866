/*
 * Checks a player's move against one expected path. A move may start only at the path's current
 * point, and it is accepted only when the current points and the ToRudlString forms both match.
 * OnMove passes every point of a move to an overridable hook that does nothing here.
 */
namespace M3.Components
{
    public class ExpectedUserMovement : IExpectedUserMovement
    {
        private readonly PointsPath _expectedMove;

        public ExpectedUserMovement(PointsPath expectedMove)
        {
            _expectedMove = expectedMove;
        }

        public virtual bool StartMove(Point point)
        {
            return _expectedMove.currentPoint == point;
        }

        public virtual bool EndMove(PointsPath overallMovePath)
        {
            return _expectedMove.currentPoint == overallMovePath.currentPoint &&
                   _expectedMove.ToRudlString() == overallMovePath.ToRudlString();
        }

        public void OnMove(PointsPath move)
        {
            foreach (var point in move.AllPoints())
                OnPointVisited(point);
        }

        protected virtual void OnPointVisited(Point point)
        {
        }
    }
}
