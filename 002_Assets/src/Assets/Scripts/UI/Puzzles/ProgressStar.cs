/*
 * Shows one of two views for a star, depending on whether that star has been earned.
 */
using UI.Common;
using UnityEngine;

namespace UI.Puzzles
{
    public class ProgressStar : MonoBehaviour
    {
        [SerializeField] protected GameObject _enabledView;
        [SerializeField] protected GameObject _disabledView;

        public void SetState(bool isEnabled)
        {
            _enabledView.SetActive(isEnabled);
            _disabledView.SetActive(!isEnabled);
        }
    }
}
