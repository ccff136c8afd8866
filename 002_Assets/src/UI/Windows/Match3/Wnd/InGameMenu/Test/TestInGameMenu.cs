/*
 * Inspector-button test hook that builds the in-game menu info from the model provider's game
 * model and opens the menu window.
 */
namespace UI.Windows.Match3.Wnd.InGameMenu.Test
{
    using global::Components;
    using UnityEngine;

    public class TestInGameMenu : MonoBehaviour
    {
        public GameModelProvider modelProvider;
        public OptionsMenuSettings optionsMenuSettings;

        [NorleTia.InspectorButton]
        public void ShowWindow()
        {
            var windowInfo = new InGameMenuWindowInfo(modelProvider.GetModel());
            InGameMenuWindow.Show(windowInfo);
        }
    }
}
