/*
 * Battle timer display that is shown with a state, updated with a value and remaining seconds, and
 * hidden.
 */
using Model;
namespace UI.Battle.Timer {
    public interface IBattleTimer {
        void Show(TimerState state);
        void Hide();
        void SetValue(float val, float remainingSeconds);
    }
}
