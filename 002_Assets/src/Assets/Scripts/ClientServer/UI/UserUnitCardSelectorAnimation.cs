/*
 * Plays the hand's show and hide shuffle. Each call first resets both animator triggers, so a
 * trigger left pending by the other call cannot fire later, then sets its own trigger and runs the
 * matching deck shuffle. Show stops after the reset when the animator's object is inactive, while
 * Hide always sets its trigger.
 */
using NorleTia;
using UnityEngine;

namespace UI.Battle
{
    public class UserUnitCardSelectorAnimation
        : MonoBehaviour
    {
        private const string SHUFFLEOUT = "shuffleOut";
        private const string SHUFFLEIN = "shuffleIn";

        public Animator ShuffleAnimator;
        public SmallCardDeckView UserCardDeckView;

        [InspectorButton]
        public void Show()
        {
            ResetTriggers();

            if (!ShuffleAnimator.gameObject.activeInHierarchy)
            {
                return;
            }

            ShuffleAnimator.SetTrigger(SHUFFLEOUT);
            UserCardDeckView.ShuffleIn();
        }

        [InspectorButton]
        public void Hide()
        {
            ResetTriggers();

            ShuffleAnimator.SetTrigger(SHUFFLEIN);
            UserCardDeckView.ShuffleOut();
        }

        private void ResetTriggers()
        {
            if (ShuffleAnimator.gameObject.activeInHierarchy)
            {
                ShuffleAnimator.ResetTrigger(SHUFFLEOUT);
                ShuffleAnimator.ResetTrigger(SHUFFLEIN);
            }
        }
    }
}
