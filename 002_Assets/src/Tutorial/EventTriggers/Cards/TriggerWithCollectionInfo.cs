/*
 * Base trigger that checks a subclass condition on the player's collection when listening starts
 * and again on each collection update. It fires OnTrigger at most once until Reset clears the
 * flag.
 */
using Main;
using User;

namespace Tutorial.EventTriggers.Cards
{
    public abstract class TriggerWithCollectionInfo : TriggerWithModel
    {
        private bool _eventTriggered;
        
        public override void StartListenGameEvents()
        {
            // Checking right away lets a condition that is already true fire without waiting for
            // an update.
            CheckCondition();
            model.profileController.collectionInfo.OnUpdateCollectionInfo += CheckCondition;
        }

        public override void Reset()
        {
            base.Reset();
            _eventTriggered = false;
        }

        public override void StopListenGameEvents()
        {
            model.profileController.collectionInfo.OnUpdateCollectionInfo -= CheckCondition;
        }

        private void CheckCondition()
        {
            UserCollectionInfo collectionInfo = model.profileController.collectionInfo;
            if (!IsConditionsAreMet(collectionInfo))
                return;
            // The flag is set only once the condition holds, so repeated updates while it stays
            // true fire just once.
            if(_eventTriggered)
                return;
            _eventTriggered = true;
            OnTrigger.Fire();
        }

        protected abstract bool IsConditionsAreMet(UserCollectionInfo collectionInfo);
    }
}
