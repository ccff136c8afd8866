/*
 * Plays the chest-appear or chest-drop audio event on request; both methods are marked as used
 * implicitly, so no code here calls them.
 */
#region

using JetBrains.Annotations;

#endregion

using UnityEngine;

namespace UI.Chest
{
	public class LobbyChestAudioPlayer : MonoBehaviour {
        [UsedImplicitly]
        public void PlayAppearSound() {
            Audio.M3AudioController.PlayEvent(Audio.EAudioEventTag.ChestAppear);
        }

        [UsedImplicitly]
        public void PlayDropSound() {
            Audio.M3AudioController.PlayEvent(Audio.EAudioEventTag.ChestDrop);
        }
    }
}
