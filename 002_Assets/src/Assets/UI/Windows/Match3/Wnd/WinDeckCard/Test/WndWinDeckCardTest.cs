/*
 * Editor test component whose inspector button opens the deck card window with the serialized
 * info.
 */
using Cmd;
using NorleTia;
using UI;
using UI.Windows.Match3.Wnd.SelectFaction;
using UnityEngine;

namespace UI.Windows.Match3.Wnd.WinDeckCard.Test
{
    public class WndWinDeckCardTest : MonoBehaviour
    {
        public WinDeckCardInfo info;

        [InspectorButton]
        public void ShowInfo()
        {
            WndWinDeckCard.Show(info);
        }
    }
}
