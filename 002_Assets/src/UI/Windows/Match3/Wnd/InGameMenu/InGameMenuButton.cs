/*
 * Button that stores one action through Set and fires it on tap. Calling Set again replaces the
 * earlier action.
 */
namespace UI.Windows.Match3.Wnd.InGameMenu
{
    using System;
    using JetBrains.Annotations;
    using UnityEngine;

    public class InGameMenuButton : MonoBehaviour
    {
        private Action _onPressButton;

        [UsedImplicitly]
        public void OnTap()
        {
            _onPressButton.Fire();
        }

        public void Set(Action onPress)
        {
            _onPressButton = onPress;
        }
    }
}
