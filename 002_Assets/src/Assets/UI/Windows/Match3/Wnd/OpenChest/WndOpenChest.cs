/*
 * Shows the chest-opening window: the closed chest first, then its prize items, and a Get button
 * that appears once every prize has been opened. The static Show validates the chest info and
 * queues it with the window manager. On show, the window picks the prize layout whose slot count
 * equals the number of chest contents and sets up that layout's proxies. Pressing the chest swaps
 * to the contents view. Each press on a bag re-checks how many items are open. Pressing Get fires
 * the caller's callback and closes the window. That is the only way it closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UI.Windows.Match3.Wnd.WinLooseBattle;
using UnityEngine;
using UnityEngine.Serialization;
using JetBrains.Annotations;
using Main;
using UI.Components;
using NorleTia.WinSystem;


namespace UI.Windows.Match3.Wnd.OpenChest
{
    public class WndOpenChest : Window
    {
        /// <summary>
        /// One prize layout: the set of item slots used when a chest holds exactly count prizes.
        /// </summary>
        [Serializable]
        public class PrizePlaces
        {
            public int count;
            public List<ChestPrizeItemProxy> proxies;
        }
        protected override EWindowType WindowType { get { return EWindowType.OpenChest; } }

        public List<PrizePlaces> prizesPlacesDescription;

        public GameObject ChestContentsGameObject;

        public GameObject ChestGameObject;

        public UILabel chestTitle;

        public ChestRarityView[] ChestRarities;

        public GameObject GetButtonGameObject;

        public UnitFactory UnitsFactory;

        private WindowInfo _info;
        /// <summary>
        /// Proxies of the layout chosen in onShow; the Get button check and the contents view work
        /// only on these.
        /// </summary>
        private List<ChestPrizeItemProxy> _currentProxies;

        /// <summary>
        /// Carries the chest data and the Get callback to the window instance; it is urgent and
        /// single.
        /// </summary>
        private class WindowInfo : BaseWindowInfo
        {
            private readonly Action _onGet;

            public WindowInfo(OpenChestInfo windowInfo, Action onGet)
            {
                _onGet = onGet;
                this.windowInfo = windowInfo;
            }

            public OpenChestInfo windowInfo { get; private set; }

            public override NorleTia.WinSystem.WindowType windowType
            {
                get { return (M3WindowType) EWindowType.OpenChest; }
            }
            public override bool isUrgent { get { return true; } }
            protected override bool isSingle { get { return true; } }
            
            public void OnGetPressed()
            {
                _onGet.Fire();
            }
        }

        /// <summary>
        /// Throws on a null info and runs its Validate before the window is queued.
        /// </summary>
        public static void Show([NotNull] OpenChestInfo windowInfo, Action onGet)
        {
            if (windowInfo == null) throw new ArgumentNullException("windowInfo");
            windowInfo.Validate();
            WinManager.instance.ShowWindow(new WindowInfo(windowInfo, onGet));
        }

        public void OnGetPressed()
        {
            // The callback fires before Close, so it runs while the window is still showing.
            _info.OnGetPressed();
            Close();
        }


        
        public void OnChestPressed()
        {
            ShowChestContents();
        }

        public void OnBagPressed()
        {
            UpdateGetButtonState();
        }
        
        protected override void onShow(BaseWindowInfo info)
        {
            _info = (WindowInfo) info;
            
            // Hides the items in every layout, not just the chosen one, so slots left from a
            // different chest size stay hidden.
            foreach (var item in prizesPlacesDescription)
            {
                item.proxies.ForEach(x => { x.HidePrizeItem(); });
            }

            // A chest with 3 contents picks the entry whose count is 3. If no entry matches,
            // nothing is set up and the Get button state is not touched.
            var reward = prizesPlacesDescription.FirstOrDefault(x => x.count == _info.windowInfo.Contents.Length);
            if (reward != null)
            {
                _currentProxies = reward.proxies;
        
                SetupData(_info.windowInfo);
        
                UpdateGetButtonState();
            }
            base.onShow(info);
        }

        private void UpdateGetButtonState()
        {
            // Counts opened items; with 2 of 3 opened the button stays hidden, and at 3 of 3 it
            // shows.
            int itemsOpened = _currentProxies.Count(x => x.isOpened);
            GetButtonGameObject.SetActive(itemsOpened == _info.windowInfo.Contents.Length);
        }

        private void SetupData(OpenChestInfo openChestInfo)
        {
            chestTitle.text = openChestInfo.title;
            ChestRarities.ForEach(x => { x.Setup(openChestInfo.ChestVisual); });

            _currentProxies.ForEach(x => { x.Setup(openChestInfo, UnitsFactory, this); });
            // Every show starts on the closed-chest view; OnChestPressed later swaps to the
            // contents.
            ShowChest();
            
            UpdateGetButtonState();
        }

        private void ShowChest()
        {
            ChestGameObject.SetActive(true);
            ChestContentsGameObject.SetActive(false);
        }

        private void ShowChestContents()
        {
            ChestGameObject.SetActive(false);
            ChestContentsGameObject.SetActive(true);

            _currentProxies.ForEach(x => { x.ShowBag(); });

            Audio.M3AudioController.PlayEvent(Audio.EAudioEventTag.ChestOpening);
        }

        public override void TryClose()
        {
            //don't allow to go back
        }
    }
}
