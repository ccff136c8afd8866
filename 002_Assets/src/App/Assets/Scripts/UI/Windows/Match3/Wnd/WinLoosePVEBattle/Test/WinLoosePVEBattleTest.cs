/*
 * An inspector button that activates the PVE result window and calls Setup directly with
 * serialized data, without going through WinManager.
 */
using UnityEngine;

namespace UI.Windows.Match3.Wnd.WinLoosePVEBattle.Test
{
    public class WinLoosePVEBattleTest : MonoBehaviour
    {
        public WndWinLoosePVEBattle Wnd;
        public WinLoosePVEBattleInfo WndData;
        
        [NorleTia.InspectorButton]
        public void Setup()
        {
            Wnd.gameObject.SetActive(true);
            Wnd.Setup(WndData);
        }
    }
}
