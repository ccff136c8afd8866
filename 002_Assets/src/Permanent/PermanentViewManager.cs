/*
 * Sets up the persistent UI services. Init, guarded by _isInit, takes the game model and
 * subscribes Restart to its OnRestart event. It then initializes the blur, blackout, connection
 * indicator, notifications and audio, and stops the screen from sleeping. Restart resets audio,
 * detaches the connection indicator, unsubscribes itself, restarts the window manager and clears
 * _isInit. A later Init therefore repeats the whole setup on whatever model Game then returns.
 */
using Audio;
using Main;
using Model;
using Notifications;
using UI.Windows;
using UI.Windows.Common;
using UnityEngine;

namespace UI.Permanent
{
    public class PermanentViewManager : ResourceSingletonBehaviour<PermanentViewManager>
    {
        [SerializeField]
        protected WindowBackBlur _blur;
        [SerializeField]
        protected WindowManager _manager;
        [SerializeField]
        protected WindowBlackout _blackout;
        [SerializeField]
        protected AudioContainer _audioContainer;
        [SerializeField]
        protected ConnectionIndicator _connectionIndicator;
        public readonly NorleTia.Social.ISocialNetwork socialNetwork = new NorleTia.Social.FacebookNS.FBBehavior();

        private IGameModel _model;
        private bool _isInit = false;

        public void Init()
        {
            if (!_isInit)
            {
                _model = Game.GetModel();
                _model.OnRestart += Restart;
                _blur.Init();
                _blackout.Init();
                _connectionIndicator.Init();
                NotificationsInitializer.instance.Init();
                M3AudioController.Init(_model, _audioContainer);
                _isInit = true;
                if (Screen.sleepTimeout != SleepTimeout.NeverSleep)
                {
                    Screen.sleepTimeout = SleepTimeout.NeverSleep;
                }
            }
        }

        private void Restart()
        {
            M3AudioController.Reset();
            _connectionIndicator.Restart();
            // Unsubscribing here keeps a repeated Init from attaching a second Restart handler to
            // the same model.
            _model.OnRestart -= Restart;
            _manager.Restart();
            _isInit = false;
        }
    }
}
