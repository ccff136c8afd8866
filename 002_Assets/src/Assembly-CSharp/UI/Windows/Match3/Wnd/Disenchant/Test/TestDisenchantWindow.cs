/*
 * Inspector-button test hook that opens the disenchant window with the info object set in the
 * inspector.
 */
namespace UI.Windows.Match3.Wnd.Disenchant.Test
{
    using UnityEngine;

    public class TestDisenchantWindow : MonoBehaviour
    {
        public DisenchantWindowInfo info;

        [NorleTia.InspectorButton]
        public void Show()
        {
            DisenchantWindow.Show(info);
        }
    }
}
