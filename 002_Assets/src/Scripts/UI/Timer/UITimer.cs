/*
 * Drives a progress bar from a normalized value and shows a countdown object once little time
 * remains.
 */
using UI;
using UnityEngine;

namespace UI.TimerView
{
    public class UITimer : MonoBehaviour
    {
        public bool reversionary;
        public GameObject countDown;
        public float timeToShowCountDown;

        public UIProgressBar progress;

        public void Set(float val, float remaining)
        {
            // With reversionary set, a value of 0.25 is displayed as 0.75.
            progress.value = reversionary ? 1 - val : val;
            if (countDown != null)
                ServeCountDown(remaining);
        }

        private void ServeCountDown(float remaining)
        {
            // Example: with timeToShowCountDown 5, the countdown shows when 4.9 remains and is
            // hidden at 5 or more.
            bool carriedRemaining = remaining < timeToShowCountDown;

            if (carriedRemaining)
            {
                // activeInHierarchy is checked, so an object that is inactive only through a
                // parent still gets SetActive(true).
                if (!countDown.activeInHierarchy)
                {
                    countDown.SetActive(true);
                }
            }
            else
            {
                if (countDown.activeInHierarchy)
                {
                    countDown.SetActive(false);
                }
            }
        }
    }
}
