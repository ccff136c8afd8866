/*
 * A prefab button that WndMessageBox picks by its type. Set stores the press callback and Press
 * runs it, while SetTitle localizes a title key into the optional label.
 */
using System;
using NorleTia;
using JetBrains.Annotations;
using UnityEngine;

namespace UI.Windows.Match3.Wnd.MessageBox
{
    public class WndMessageBoxButton : MonoBehaviour
    {
        public MessageBoxButtonType type;
        public UILabel buttonLabel;
        private Action _onPressCallBack;


        public void Set(Action onPress)
        {
            _onPressCallBack = onPress;
        }

        public void SetTitle(string title)
        {
            if (buttonLabel != null)
            {
                // The title is always passed through Locale.GetText, so callers pass keys such as
                // "ET_UPDATE" rather than finished text.
                buttonLabel.text = Locale.GetText(title);
            }
        }

        [UsedImplicitly]
        public void Press()
        {
			_onPressCallBack.Fire();
        }

    }
}
