/*
 * Shows the battle result and takes an onWindowClosed callback.
 */
using System;

namespace Model.Impl.EventSystemEvents
{
    public interface IFinishBattleEvent
    {
        void ShowBattleResult(Action onWindowClosed);
    }
}
