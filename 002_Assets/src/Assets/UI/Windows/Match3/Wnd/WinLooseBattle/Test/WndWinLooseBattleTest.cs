/*
 * Editor test component with three inspector buttons, each showing the battle result window with
 * one of three serialized infos.
 */
using NorleTia;
using UI.Windows.Match3.Wnd.WinLooseBattle;
using UnityEngine;

namespace UI.Windows.Match3.Wnd.WinLooseBattle.Test
{
    public class WndWinLooseBattleTest : MonoBehaviour
    {
        public WinLooseBattleInfo Info1;
        public WinLooseBattleInfo Info2;
        public WinLooseBattleInfo Info3;

        [InspectorButton]
        public void ShowInfo1()
        {
            WndWinLooseBattle.Show(Info1, OnAccept);
        }
        
        [InspectorButton]
        public void ShowInfo2()
        {
            WndWinLooseBattle.Show(Info2, OnAccept);
        }

        [InspectorButton]
        public void ShowInfo3()
        {
            WndWinLooseBattle.Show(Info3, OnAccept);
        }

        /// <summary>
        /// Accept callback for all three buttons; it only writes a trace line.
        /// </summary>
        void OnAccept()
        {
            Log.Trace("OnAccept");
        }
    }
}
