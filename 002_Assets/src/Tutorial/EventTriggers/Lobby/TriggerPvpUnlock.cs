/*
 * Fires on every profile update that arrives while PVP is allowed. There is no once-only flag, so
 * repeated updates fire repeatedly, and nothing is checked when listening starts.
 */
using Main;
using Model.Profile;

namespace Tutorial.EventTriggers.Lobby
{
    public class TriggerPvpUnlock : TriggerWithModel
    {
        public override void StartListenGameEvents()
        {
            model.profileController.profile.OnUserProfileUpdate += OnUserProfileUpdate;
        }

        public override void StopListenGameEvents()
        {
            model.profileController.profile.OnUserProfileUpdate -= OnUserProfileUpdate;
        }

        protected void OnUserProfileUpdate(IUserProfile obj)
        {
            if (obj.isPVPAllowed)
            {
                OnTrigger.Fire();
            }
        }
    }
}
