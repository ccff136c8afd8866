/*
 * Move hooks over points: StartMove and EndMove return bool, OnMove returns nothing.
 */
namespace M3.Components
{
    public interface IExpectedUserMovement
    {
        bool StartMove(Point point);

        bool EndMove(PointsPath overallMovePath);

        void OnMove(PointsPath move);
    }
}
