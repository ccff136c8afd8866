/*
 * On/off button that keeps its own state, reports every change to a callback, and shows a
 * container while on, or while off when inverse is set.
 */
namespace UI.Windows.Match3.Wnd.InGameMenu
{
    using System;
    using JetBrains.Annotations;
    using UnityEngine;

    public class InGameMenuButtonToggle : MonoBehaviour
    {
        public GameObject onStateContainer;
        public bool inverse;
        private Action<bool> _onToggle;
        private bool _state;

        public void Set(Action<bool> onToggle, bool initialState)
        {
            _onToggle = onToggle;
            _state = initialState;
            // Set fires the callback with the initial state straight away, not only on later
            // toggles.
            UpdateButtonState(initialState);
        }

        [UsedImplicitly]
        public void Toggle()
        {
            UpdateButtonState(!_state);
        }

        private void UpdateButtonState(bool newState)
        {
            _state = newState;
            _onToggle.Fire(_state);
            // With inverse set, the container is visible while the state is false.
            onStateContainer.SetActive(inverse ? !_state : _state);
        }
    }
}
