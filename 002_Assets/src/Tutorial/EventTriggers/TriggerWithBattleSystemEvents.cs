/*
 * Base trigger that follows the current battle's BattleSystemEvents instance. It listens to static
 * battle load and unload events, binds to a battle already running when listening starts, and has
 * subclasses subscribe to and unsubscribe from that instance's events. At most one instance is
 * bound at a time, and each bind is matched by an unbind, so subclasses always get paired
 * SubscribeTo and UnsubscribeFrom calls.
 */
using System;
using Battle;
using JetBrains.Annotations;

namespace Tutorial.EventTriggers
{
    public abstract class TriggerWithBattleSystemEvents : TriggerWithModel
    {
        private BattleSystemEvents _battleSystemEvents;

        /// <summary>
        /// Valid only while a battle is bound. Outside that it throws instead of returning null.
        /// </summary>
        [NotNull]
        protected BattleSystemEvents events
        {
            get
            {
                if (_battleSystemEvents == null)
                {
                    throw new InvalidOperationException("Battle not started.");
                }
                return _battleSystemEvents;
            }
        }

        public override void StartListenGameEvents()
        {
            BattleSystemEvents.OnBattleLoaded += SetupCurrentEvents;
            BattleSystemEvents.OnBattleUnloaded += ResetCurrentEvents;

            // A battle that loaded before listening started raises no load event, so it is bound
            // here directly.
            var tmpBattleSystemEvents = BattleSystemEvents.currentBattleSystemEvents;
            if (tmpBattleSystemEvents != null)
            {
                SetupCurrentEvents(tmpBattleSystemEvents);
            }
        }

        public override void StopListenGameEvents()
        {
            BattleSystemEvents.OnBattleLoaded -= SetupCurrentEvents;
            BattleSystemEvents.OnBattleUnloaded -= ResetCurrentEvents;
            // Stopping also unbinds the current battle, which removes the subclass's handlers from
            // it.
            ResetCurrentEvents();
        }

        private void SetupCurrentEvents([NotNull] BattleSystemEvents battleEvents)
        {
            if (battleEvents == null)
            {
                throw new ArgumentNullException("battleEvents");
            }

            // If a second load arrives without an unload, the previous instance is detached first,
            // so handlers are never left on an old battle.
            if (_battleSystemEvents != null)
            {
                ResetCurrentEvents();
            }

            _battleSystemEvents = battleEvents;
            SubscribeTo(_battleSystemEvents);
        }
        
        private void ResetCurrentEvents()
        {
            // Does nothing when no battle is bound, for example on an unload with no earlier load
            // or on a stop outside a battle.
            if (_battleSystemEvents == null)
            {
                return;
            }

            UnsubscribeFrom(_battleSystemEvents);
            _battleSystemEvents = null;
        }

        protected abstract void SubscribeTo(BattleSystemEvents battleSystemEvents);
        protected abstract void UnsubscribeFrom(BattleSystemEvents battleSystemEvents);
    }
}
