/*
 * Static front end for game audio. Init stores the game model, hooks UI clicks and view changes,
 * and on its first call creates the audio system implementation and keeps the clip container.
 * Every play request goes through TryPlaySound, which finds the clip by tag in the container's
 * channel data and plays it on the matching channel, or logs a warning and skips if any piece is
 * missing. A click on a button-like object resets a counter and schedules a single late-update
 * check; if no counted event sound played in between, a generic tap sound plays. A change to the
 * main menu, journey or battle view starts looped background music at a quarter of full volume.
 */
using NorleTia;
using NorleTia.Audio;
using JetBrains.Annotations;
using Model;
using UnityEngine;

namespace Audio
{
    public static class M3AudioController
    {
        [CanBeNull]
        private static IGameModel _mainController;

        [CanBeNull]
        private static AudioContainer _container;

        /// <summary>
        /// This is created only on the first Init, and musicOn and audioEffectsOn dereference it,
        /// so those properties need Init to have run.
        /// </summary>
        private static AudioSystemImplementation _audioSystemImplementation;

        public static IChannel musicChannel
        {
            get { return AudioSystem<EAudioChannel>.channelsCollection.GetChannel(EAudioChannel.Background);}
        }

        public static IChannel eventChannel
        {
            get { return AudioSystem<EAudioChannel>.channelsCollection.GetChannel(EAudioChannel.Event);}
        }

        public static IChannel eventOptionalChannel
        {
            get { return AudioSystem<EAudioChannel>.channelsCollection.GetChannel(EAudioChannel.EventOptional);}
        }

        public static bool musicOn
        {
            get { return _audioSystemImplementation.userAudioSettings.musicOn; }
            set { _audioSystemImplementation.userAudioSettings.musicOn = value; }
        }

        public static bool audioEffectsOn
        {
            get { return _audioSystemImplementation.userAudioSettings.soundOn; }
            set { _audioSystemImplementation.userAudioSettings.soundOn = value; }
        }

        /// <summary>
        /// Counts PlayEvent and PlayEventParallel calls since the last qualifying click, so the
        /// click handler can tell whether a specific sound already answered that click.
        /// </summary>
        private static int _eventPlayCounter = 0;

        public static void Init(IGameModel gameModel, AudioContainer container)
        {
            // A repeated Init first unsubscribes the previous handlers, so the click and view
            // handlers are never attached twice.
            if (_mainController != null)
            {
                Reset();
            }

            _mainController = gameModel;
            UICamera.onClick += OnClick;
            if (_mainController != null)
            {
                _mainController.viewController.OnCurrentViewChanged += OnViewChanged;
            }

            // The container is kept from the first Init only, and a later Init with a different
            // container does not replace it.
            if (_container == null)
            {
                _container = container;

                _audioSystemImplementation = new AudioSystemImplementation();
                AudioSystem<EAudioChannel>.Init(_audioSystemImplementation);
            }
        }

        public static void Reset()
        {
            // Reset detaches the handlers and drops the model but keeps the container and the
            // audio system.
            UICamera.onClick -= OnClick;
            if (_mainController != null)
            {
                _mainController.viewController.OnCurrentViewChanged -= OnViewChanged;
            }

            _mainController = null;
        }

        /// <summary>
        /// This method and PlayEventDelayed do not increase the counter, so they do not stop the
        /// generic tap sound after a click.
        /// </summary>
        public static void PlayEventOptionalLooped(EAudioEventTag eventTag)
        {
            TryPlaySound(EAudioChannel.EventOptional, eventTag, true);
        }

        public static void PlayEvent(EAudioEventTag eventTag)
        {
            ++_eventPlayCounter;
            TryPlaySound(EAudioChannel.Event, eventTag, false);
        }

        public static void PlayEventParallel(EAudioEventTag eventTag)
        {
            ++_eventPlayCounter;
            TryPlaySound(EAudioChannel.Event, eventTag, false, 0f, NewSoundBehaviour.PlayParallel);
        }

        public static void PlayEventDelayed(EAudioEventTag eventTag, float delay)
        {
            TryPlaySound(EAudioChannel.Event, eventTag, false, delay);
        }

        private static void TryPlaySound(
            EAudioChannel channelTag,
            EAudioEventTag eventTag,
            bool loop,
            float delay = 0f,
            NewSoundBehaviour beh = NewSoundBehaviour.Undefined,
            float volume = 1f)
        {
            // The None tag is skipped quietly, without the warnings logged for the other missing
            // cases.
            if (eventTag == EAudioEventTag.None)
            {
                return;
            }

            if (_container == null)
            {
                Debug.LogWarningFormat("[CPAudioController] not inited: {0} {1}", channelTag, eventTag);
                return;
            }

            var data = _container.GetChannelContent(channelTag);
            if (data == null)
            {
                Debug.LogWarningFormat("[CPAudioController] null  channel data: {0} {1}", channelTag, eventTag);
                return;
            }

            var clip = data.GetSourceByTag(eventTag);
            if (clip == null)
            {
                Debug.LogWarningFormat("[CPAudioController] null  clip: {0} {1}", channelTag, eventTag);
                return;
            }

            var channel = AudioSystem<EAudioChannel>.channelsCollection.GetChannel(channelTag);
            // The volume is set on every play, so an event played at the default of 1 plays at
            // full volume even though background music is set to 0.25.
            channel.masterVolume = volume;
            channel.Play(clip, beh, loop, delay);
        }

        private static void OnClick(GameObject go)
        {
            if (go.GetComponent<UIButton>() != null ||
                go.GetComponent<UIEventTrigger>() != null ||
                go.GetComponent<UIButtonScale>() != null)
            {
                // Example: a button whose handler calls PlayEvent in the same frame leaves the
                // counter at 1, so the late check skips MenuTap, while a button that plays nothing
                // leaves it at 0 and MenuTap plays.
                _eventPlayCounter = 0;
                
                // Removing before adding means several clicks in one frame register the
                // late-update handler only once.
                EventDispatcher.instance.OnLateUpdate -= OnLateUpdateGlobalClickHandler;
                EventDispatcher.instance.OnLateUpdate += OnLateUpdateGlobalClickHandler;
            }
        }

        private static void OnLateUpdateGlobalClickHandler()
        {
            // Unsubscribing first makes the check run once per click, even when it returns early.
            EventDispatcher.instance.OnLateUpdate -= OnLateUpdateGlobalClickHandler;

            if (_eventPlayCounter > 0)
            {
                return;
            }
            
            if (_mainController == null)
            {
                Log.Error("[M3AudioController] Not initialized yet");
                return;
            }

            var currentView = _mainController.viewController.current;

            TryPlaySound(EAudioChannel.Event, EAudioEventTag.MenuTap, false);
        }

        private static void OnViewChanged(GameViews previousView, GameViews newView)
        {
            // Views not listed here leave the current music as it is.
            switch (newView)
            {
                case GameViews.MainMenu:
                    TryPlaySound(EAudioChannel.Background, EAudioEventTag.MainMenu, true, 0f, NewSoundBehaviour.Undefined, 0.25f);
                    break;
                case GameViews.Journey:
                    TryPlaySound(EAudioChannel.Background, EAudioEventTag.Journey, true, 0f, NewSoundBehaviour.Undefined, 0.25f);
                    break;
                case GameViews.Battle:
                    TryPlaySound(EAudioChannel.Background, EAudioEventTag.Battle, true, 0f, NewSoundBehaviour.Undefined, 0.25f);
                    break;
            }
        }

        private class AudioSystemImplementation : AudioSystemImplementation<EAudioChannel>
        {
            /// <summary>
            /// Only the Background channel is reported as a music channel, and Event and
            /// EventOptional are not.
            /// </summary>
            public override bool IsMusicChannel(EAudioChannel tag)
            {
                return tag == EAudioChannel.Background;
            }
        }
    }
}
