/*
 * Kinds of message-box buttons. Undefined is 0, so a default-initialised value means no button.
 */
namespace UI.Windows.Match3.Wnd.MessageBox
{
    public enum MessageBoxButtonType
    {
        Undefined  = 0,
        Yes        = 1,
        No         = 2,
        Ok         = 3,
        Cancel     = 4,
        Close      = 5,
        CustomRed  = 6,
        CustomGreen = 7,
    }
}
