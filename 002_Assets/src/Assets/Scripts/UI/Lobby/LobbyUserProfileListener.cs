/*
 * Base for lobby widgets that redraw from the user profile. Start waits for Game initialization,
 * caches the model and profile, subscribes to profile updates and calls the handler once with the
 * current profile. OnDestroy unsubscribes when a profile was obtained.
 */
using System.Collections;
using Main;
using Model;
using Model.Profile;
using UnityEngine;

namespace UI.Lobby
{
public abstract class LobbyUserProfileListener : MonoBehaviour
{
    protected IUserProfile profile {get; private set;} 
    protected IGameModel model {get; private set;}
    protected ICatalog catalog { get { return model.catalog;} }

    protected abstract void OnUserProfileUpdate(IUserProfile obj);
    
    protected virtual void OnDestroy()
    {
        if (profile != null)
            profile.OnUserProfileUpdate -= OnUserProfileUpdate;
        profile = null;
    }

    protected virtual IEnumerator Start()
    {
        yield return Game.WaitForInitialization();
        model = Game.GetModel();
        profile = model.profileController.profile;
        profile.OnUserProfileUpdate += OnUserProfileUpdate;
        // The first call draws current data without waiting for the next profile change.
        OnUserProfileUpdate(profile);
    }
}
}
