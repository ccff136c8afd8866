/*
 * Runs the lobby's horizontally centered pages: the bank, the PVP tab, the PVE tab and
 * collections. Scroll requests go through BeginCenter to the centering component. Its onCenter
 * callback is mapped back to a CurrentScreenState, which fires OnScreenStateChanged. Start waits
 * until the model, catalog and profile are ready, wires the collection widgets and centering
 * callbacks, and opens the last battle tab used. A static instance and a static last-tab field let
 * other code reach the lobby and let a new lobby reopen the same battle tab.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Audio;
using Components;
using Main;
using Model;
using Model.Chest;
using Model.Profile;
using User;

using UI.Collection;
using UI.Helpers;
using UI.Windows.Match3.Wnd;
using UnityEngine;
using JetBrains.Annotations;
using UnityEngine.Serialization;

namespace UI.Lobby
{
    public class LobbyScreen : MonoBehaviour
    {
        /// <summary>
        /// Set at the start of Start. ScrollToBankStatic goes through it; Unity's null check also
        /// treats a destroyed screen as null.
        /// </summary>
        static LobbyScreen _lobbyInstance;
        public Transform bankTransform;
        public UICenterOnChild centerComponent;
        public CollectionItemsPagesController collectionsController;
        public Transform collectionsTransform;
        public CollectionWindow collectionWindow;
        public CGDragScrollView mainScrollDragger;
        public LobbyBottomPanel bottomPanel;
        public GameModelProvider modelProvider;

        public Transform pveTabTransform;
        [FormerlySerializedAs("lobbyTransform")] public Transform pvpTabTransform;

        [SerializeField]
        protected CollectionSelectButtons collectionSelectButtons;

        CurrentScreenState _currentScreenState;

        public CurrentScreenState currentScreenState
        {
            get { return _currentScreenState; }
            private set
            {
                _currentScreenState = value;
                OnScreenStateChanged.Fire();
            }
        }

        public event Action OnScreenStateChanged;
        public static event Action OnLobbyScreenStarted;

        bool _initComplete;
        IGameModel _model;
        IUserProfile _profile;
        User.UserDeckInfo _userDeckInfo;

        /// <summary>
        /// Static, so it outlives this screen and is read again by the next lobby's
        /// SetupPVPTabStatus; None means no battle tab has been centered yet.
        /// </summary>
        private static BattleTabsStatus _lasTabsStatus = BattleTabsStatus.None;
        public static void ScrollToBankStatic()
        {
            if (_lobbyInstance != null)
            {
                _lobbyInstance.ScrollToBank();
            }
        }

        [UsedImplicitly]
        public void ScrollToBank()
        {
            BeginCenter(bankTransform);
        }

        [UsedImplicitly]
        public void ScrollToPVPTab()
        {
            BeginCenter(pvpTabTransform);
        }

        [UsedImplicitly]
        public void ScrollToPVETab()
        {
            BeginCenter(pveTabTransform);
        }

        [UsedImplicitly]
        public void ScrollToCollections()
        {
            BeginCenter(collectionsTransform);
        }

        Stopwatch _centeringStarted;
        /// <summary>
        /// Ignores any request made within 300 ms of the last accepted one, unless
        /// OnCenteringFinished has already cleared the stopwatch. Example: requests at 0 ms and 150
        /// ms center only on the first; a request at 350 ms is accepted.
        /// </summary>
        void BeginCenter(Transform target)
        {
            if(_centeringStarted != null 
                && _centeringStarted.ElapsedMilliseconds < 300)
                return;
            _centeringStarted = Stopwatch.StartNew();
            centerComponent.CenterOn(target);
        }

        /// <summary>
        /// Maps the centered object to a state by comparing it against the four page transforms;
        /// any other object gives Undefined.
        /// </summary>
        void OnCenter (GameObject centeredObject)
	    {
            CurrentScreenState newScreenState;
	        if (centeredObject.transform == bankTransform)
	        {
	            newScreenState = CurrentScreenState.Bank;
	        }
	        else if (centeredObject.transform == pvpTabTransform)
	        {
	            newScreenState = CurrentScreenState.PVPTab;
	        }
	        else if (centeredObject.transform == pveTabTransform)
	        {
	            newScreenState = CurrentScreenState.PVETab;
	        }
	        else if (centeredObject.transform == collectionsTransform)
	        {
	            newScreenState = CurrentScreenState.Collection;
	            // Runs before currentScreenState is updated, so the argument is true only when
	            // arriving from another page.
	            collectionSelectButtons.ShowCurrentFaction(currentScreenState != CurrentScreenState.Collection);
	        }
	        else
	        {
	            newScreenState = CurrentScreenState.Undefined;
	        }
	        
            // Plays no swipe sound until Start has finished, or when the page has not changed.
            if (newScreenState != currentScreenState && _initComplete)
            {
                M3AudioController.PlayEvent(EAudioEventTag.Swipe);
            }
            
            currentScreenState = newScreenState;

	        // Only the two battle tabs are remembered; bank and collections leave the last tab
	        // unchanged.
	        if (newScreenState == CurrentScreenState.PVETab)
	        {
                _lasTabsStatus = BattleTabsStatus.PVE;
	        }
            if (newScreenState == CurrentScreenState.PVPTab)
	        {
                _lasTabsStatus = BattleTabsStatus.PVP;
	        }
        }

	    void OnCenteringFinished()
		{
            _centeringStarted = null;
        }

        private enum BattleTabsStatus
        {
            None = 0,
            PVP = 1,
            PVE = 2,
        }


        //------------------------------------------------------------------------
        [UsedImplicitly]
        IEnumerator Start()
        {
            // Assigned before the first yield, so ScrollToBankStatic can reach this screen while
            // initialization is still pending.
            _lobbyInstance = this;
            yield return modelProvider.WaitForInitialization();
		    _model = modelProvider.GetModel();

            // Polls once per frame end until the catalog and then the profile controller report
            // ready; the profile is read only after that.
            while (!_model.catalog.isReady)
                yield return new WaitForEndOfFrame();
            while (!_model.profileController.isReady)
	            yield return new WaitForEndOfFrame();

            _userDeckInfo = new UserDeckInfo();
            collectionWindow.Init(_userDeckInfo);
            collectionsController.OnPagedToFactionId += OnPagedToFraction;
            collectionSelectButtons.Init(collectionsController, _model);
            _profile = _model.profileController.profile;

            centerComponent.onCenter += OnCenter;
            centerComponent.onFinished += OnCenteringFinished;
            if (bottomPanel != null)
            {
                bottomPanel.Init(_model);
            }

            OnLobbyScreenStarted.Fire();
            SetupPVPTabStatus();

            // Set only after the first tab scroll has been requested, so any OnCenter raised while
            // it is false plays no sound.
            _initComplete = true;
            _model.SetAllowanceForSilentReconnect(true);
        }
        
        void SetupPVPTabStatus()
        {
            var pvpAllowed = _profile.isPVPAllowed;

            if (_lasTabsStatus == BattleTabsStatus.None)
            {
                // The first lobby opens PVP when the profile allows it and PVE otherwise; later
                // lobbies reuse the stored tab.
                _lasTabsStatus = pvpAllowed ? BattleTabsStatus.PVP : BattleTabsStatus.PVE;
            }

            if (_lasTabsStatus == BattleTabsStatus.PVP)
            {
                ScrollToPVPTab();
                // Writes the backing field, so OnScreenStateChanged is not fired here.
                _currentScreenState = CurrentScreenState.PVPTab;
            }
            else
            {
                ScrollToPVETab();
                _currentScreenState = CurrentScreenState.PVETab;
            }
        }
        
        [UsedImplicitly]
        void OnDestroy()
        {
            // Detaches the page callback so the collections controller does not call back into a
            // destroyed screen.
            collectionsController.OnPagedToFactionId -= OnPagedToFraction;
        }

        void OnPagedToFraction(int id)
        {
            mainScrollDragger.UpdateScrollMachinery();
        }

        public enum CurrentScreenState
        {
            Undefined,
            PVPTab,
            Collection,
            Bank,
            PVETab
        }
    }
}
