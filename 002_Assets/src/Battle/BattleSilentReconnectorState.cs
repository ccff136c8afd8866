/*
 * Lets the model allow a silent reconnect only while the last immediate action was UnitChoose and
 * all timers are disabled. Both inputs are cached, and the flag is recomputed whenever either
 * changes.
 */
using System.Linq;
using M3.Animations;
using Model;
using UnityEngine;

namespace Battle
{
    public class BattleSilentReconnectorState : BattleHandler
    {
        private bool        _allTimersDisabled;
        private BattleAction _currentBattleAction;
        private IGameModel _model;

        public override void OnBattleRequest(IGameModel model, IBattleContext request)
        {
            base.OnBattleRequest(model, request);
            _model = model;
        }

        /// <summary>
        /// The driver calls OnBattleRequest right after Reset, so _model is set again before any
        /// event triggers an update.
        /// </summary>
        public override void Reset()
        {
            _model = null;
        }

        public override void OnTimers(ITimerInfo timerInfo, ICompositeOfAnimations animations)
        {
            SetupTimers(timerInfo);
        }

        public override void OnDoActionImmediate(IDoAction doAction, ICompositeOfAnimations animations)
        {
            _currentBattleAction = doAction.action;
            UpdateSilentReconnectFlag();
        }

        private void SetupTimers(ITimerInfo timerInfo)
        {
            // All returns true on an empty list, so having no timers counts as all disabled.
            _allTimersDisabled = timerInfo.timers.All(x => x.state == TimerState.Disabled);
            UpdateSilentReconnectFlag();
        }

        private void UpdateSilentReconnectFlag()
        {
            var newValue = _currentBattleAction == BattleAction.UnitChoose && _allTimersDisabled;
            _model.SetAllowanceForSilentReconnect(newValue);
        }
    }
}
