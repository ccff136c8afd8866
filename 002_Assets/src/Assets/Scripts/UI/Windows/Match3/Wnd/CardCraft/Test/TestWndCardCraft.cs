/*
 * Test harness for the craft window: Start copies the collection into info, and the ShowCardCraft
 * inspector button asks the collection to refresh, opening WndCardCraft once the update event
 * arrives and unsubscribing so later updates do not reopen it.
 */
namespace UI.Windows.Match3.Wnd.CardCraft.Test
{
    using User;
    using UI.Helpers;
    using UnityEngine;
    using NorleTia;

    public class TestWndCardCraft : MonoBehaviour
    {
        public UserCollectionInfo userCollectionInfo;

        public WndCardCraftInfo info;

        private void Start()
        {
            info.userCollectionInfo = userCollectionInfo;
        }

        [InspectorButton]
        public void ShowCardCraft()
        {
            userCollectionInfo.OnUpdateCollectionInfo += ShowWindow;
            userCollectionInfo.UpdateCollectionInfo();
        }

        private void ShowWindow()
        {
            userCollectionInfo.OnUpdateCollectionInfo -= ShowWindow;
            WndCardCraft.Show(info);
        }
    }
}
