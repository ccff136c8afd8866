/*
 * Editor test component with an inspector button whose body is empty, and a handler that only logs
 * the selected faction id.
 */
using Cmd;
using NorleTia;
using UI.Windows.Match3.Wnd.SelectFaction;
using UnityEngine;

namespace UI.Windows.Match3.Wnd.SelectFaction.Test
{
    public class TestSelectFraction : MonoBehaviour
    {
        public global::Components.GameModelProvider modelProvider;

        [InspectorButton]
        public void ShowWindow()
        {
        }

        void OnSelectFaction(int factionId)
        {
            Debug.Log("selected faction:" + factionId);
        }
    }
}
