/*
 * Placeholder slot in the chest window that instantiates a ChestPrizeItem prefab as its child on
 * first use and binds it to the content whose index equals SerialNumber. Slots numbered past the
 * end of the contents are marked invalid and stay hidden. Bag presses from the item are forwarded
 * to WndOpenChest. isOpened holds only while the instance exists, the slot is valid and the item
 * has been opened.
 */
using NorleTia;
using Model;
using UI.Components;
using UnityEngine;

namespace UI.Windows.Match3.Wnd.OpenChest
{
    public class ChestPrizeItemProxy : MonoBehaviour
    {
        public ChestPrizeItem ChestPrizeItemPrefab;
        public int SerialNumber;
        public bool OverrideLayer = true;

        private ChestPrizeItem _instance;
        private WndOpenChest _wndOpenChest;
        private bool _isValid;

        public bool isOpened { get { return _instance!=null && _instance.isOpened && _isValid; } }

        public void Setup(OpenChestInfo openChestInfo, UnitFactory unitFactory, WndOpenChest wndOpenChest)
        {                      
            _wndOpenChest = wndOpenChest;
            // With three contents, slots 0 to 2 are valid and slot 3 or higher hides its item.
            _isValid = SerialNumber < openChestInfo.Contents.Length;
            if (!_isValid)
            {                
                HidePrizeItem();
                return;
            }
            // The instance is created once and reused, and is deactivated here before it is
            // activated again below.
            InstantiateNotActivePrizeItemIfNeeded();
			Model.Impl.Chest.ChestContent content = openChestInfo.Contents[SerialNumber];
            _instance.gameObject.SetActive(true);
            _instance.Setup(content, unitFactory, this);
            
        }

        public void OnBagPressed()
        {
            // _wndOpenChest is set in Setup, so this must not be reached before Setup has run.
            _wndOpenChest.OnBagPressed();
        }

        public void ShowBag()
        {
            // Invalid or never-created slots ignore ShowBag.
            if (_instance == null || !_isValid)
            {
                return;
            }
            _instance.gameObject.SetActive(true);
            _instance.ShowBag();
        }

        private void InstantiateNotActivePrizeItemIfNeeded()
        {
            if (_instance == null)
            {
                _instance = transform.AddChildSimple(ChestPrizeItemPrefab, true, OverrideLayer);
                // Tells NGUI that the new child's parent changed, so its widgets pick up the new
                // hierarchy.
                NGUITools.MarkParentAsChanged(_instance.gameObject);
            }
            _instance.gameObject.SetActive(false);
        }

        public void HidePrizeItem()
        {
            if (_instance == null)
            {
                return;
            }
            _instance.gameObject.SetActive(false);
        }        
    }
}
