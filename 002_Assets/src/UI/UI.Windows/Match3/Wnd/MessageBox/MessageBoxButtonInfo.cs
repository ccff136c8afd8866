using System;

namespace UI.Windows.Match3.Wnd.MessageBox
{
    /// <summary>
    /// One message box button: the type used to pick a prefab button, its press action, an optional
    /// title key, and whether pressing keeps the window open.
    /// </summary>
    public class MessageBoxButtonInfo
    {
        public MessageBoxButtonType type;
        public Action onPressButton;
        public string customButtonTitle;
        public bool disableCloseWindowAfterAct;
    }
}
