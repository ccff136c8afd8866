/*
 * Picks which of several UI timers is visible according to a timer state. Show stores the state
 * and activates only the timers tagged with it. SetValue forwards progress to the active timers
 * with that stored state, and Hide turns every timer off.
 */
using System;
using System.Collections.Generic;
using UI.TimerView;
using UnityEngine;

namespace UI.Battle.Timer
{
    public class TimerAggregator : MonoBehaviour, IBattleTimer
    {
        [SerializeField]
        protected List<BattleTimerWState> _timers;

        private Model.TimerState _currentState;

        public void Show(Model.TimerState state)
        {
            _currentState = state;
            // Several entries may share a state, and all of them are shown together.
            _timers.ForEach(x => x.timer.gameObject.SetActive(x.state == state));
        }

        public void Hide()
        {
            _timers.ForEach(x => x.timer.gameObject.SetActive(false));
        }

        public void SetValue(float val, float remainingSeconds)
        {
            _timers.ForEach(x =>
            {
                // After Hide no timer is active, so SetValue does nothing until Show is called
                // again.
                if (x.timer.gameObject.activeInHierarchy && x.state == _currentState)
                    x.timer.Set(val, remainingSeconds);
            });
        }

        [Serializable]
        protected class BattleTimerWState
        {
            public Model.TimerState state;
            public UITimer timer;

        }
    }
}
