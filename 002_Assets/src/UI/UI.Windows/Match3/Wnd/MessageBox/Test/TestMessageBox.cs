/*
 * Inspector buttons that open three sample message boxes, each covering a different mix of button
 * types, close button and closing veto. Every press action only logs a warning, so the boxes can
 * be checked without side effects.
 */
using NorleTia;
using UnityEngine;

namespace UI.Windows.Match3.Wnd.MessageBox.Test
{
    public class TestMessageBox : MonoBehaviour
    {
        [InspectorButton]
        public void ShowMb1()
        {
            // The first argument goes through Locale.GetText, like any key passed to
            // ShowLocalized.
            WndMessageBox.ShowLocalized("afa fdsf s f", new[]
                {
                    new MessageBoxButtonInfo
                    {
                        // Ok uses the prefab's own title, while the green entry below overrides
                        // its title with "custom".
                        type = MessageBoxButtonType.Ok,
                        onPressButton = () => Debug.LogWarning("press OK")
                    },
                    new MessageBoxButtonInfo
                    {
                        type = MessageBoxButtonType.CustomGreen,
                        onPressButton = () => Debug.LogWarning("custom btn press"),
                        customButtonTitle = "custom"
                    }
                },
                null, true, false);
        }

        [InspectorButton]
        public void ShowMb2()
        {
            WndMessageBox.ShowLocalized("afa fdsf s f", new[]
                {
                    new MessageBoxButtonInfo
                    {
                        // Three buttons at once, so the grid layout for Yes, No and CustomRed can
                        // be seen together.
                        type = MessageBoxButtonType.Yes,
                        onPressButton = () => Debug.LogWarning("press YES")
                    },
                    new MessageBoxButtonInfo
                    {
                        type = MessageBoxButtonType.No,
                        onPressButton = () => Debug.LogWarning("press NO")
                    },
                    new MessageBoxButtonInfo
                    {
                        type = MessageBoxButtonType.CustomRed,
                        onPressButton = () => Debug.LogWarning("custom btn press"),
                        customButtonTitle = "custom"
                    }
                },
                null, false, false);
        }

        [InspectorButton]
        public void ShowMb3()
        {
            WndMessageBox.ShowLocalized("ET_CONNECTION_ERROR", new[]
                {
                    new MessageBoxButtonInfo
                    {
                        // No press action is set, and since disableCloseWindowAfterAct stays
                        // false, pressing closes the box; the title is a locale key.
                        type = MessageBoxButtonType.CustomGreen,
                        customButtonTitle = "ET_RESTART"
                    }
                },
                null, false, true);
        }
    }
}
