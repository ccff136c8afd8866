/*
 * Obsolete animated chest that passes the count of defeated opponents to the Animator as the star
 * value. It fires chestReady when every opponent is defeated and reset when none are, but only
 * when the count changed since the last Setup.
 */
using System;
using System.Linq;
using NorleTia;
using JetBrains.Annotations;
using Model;
using UnityEngine;

namespace UI.Lobby.PVE
{
    [Obsolete]
    public class PVEChest : PVETabElement
    {
        const string NEED_FX_FLAG = "withAnimation";
        const string RESET_TRIGGER = "reset";
        const string CHEST_READY_TRIGGER = "chestReady";
        const string STARS_COUNT_VALUE = "star";

        [SerializeField] protected Animator _animator;
        [SerializeField] protected bool _needFx;

        int? _lastValue;

        public override void Setup(PVETabElementData data)
        {
            var count = data.state.opponents.Count(x => x.isDefeated);
            var changed = HasChanges(count);
            _animator.SetBool(NEED_FX_FLAG, _needFx);
            _animator.SetInteger(STARS_COUNT_VALUE, count);

            if (count == data.state.opponents.Length && changed)
                _animator.SetTrigger(CHEST_READY_TRIGGER);
            
            if (count == 0 && changed)
                _animator.SetTrigger(RESET_TRIGGER);
        }

        /// <summary>
        /// The first call stores the count and returns false, so the first display fires no
        /// trigger. Later calls return true only on a new count. Example: stored 2, then 3 of 3
        /// defeated, fires chestReady; calling again with 3 fires nothing.
        /// </summary>
        bool HasChanges(int count)
        {
            if (_lastValue != null && _lastValue.Value == count)
                return false;
            
            var result = _lastValue != null;;
            _lastValue = count;
            return result;
        }
    }
}
