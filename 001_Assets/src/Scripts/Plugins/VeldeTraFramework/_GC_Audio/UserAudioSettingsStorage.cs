/*
 * Stores the user's sound and music switches in PlayerPrefs. It loads them once at construction
 * and saves each change immediately before announcing it.
 */
using System;
using UnityEngine;

namespace NorleTia.Audio
{
    public class UserAudioSettingsStorage : IUserAudioSettings
    {
        bool _soundOn;
        bool _musicOn;

        public UserAudioSettingsStorage()
        {
            // A missing key defaults to on (1), and any stored value other than 1 reads as off.
            _musicOn = PlayerPrefs.GetInt(KEY_MUSIC, 1) == 1;
            _soundOn = PlayerPrefs.GetInt(KEY_SOUND, 1) == 1;
        }

        private static string KEY_SOUND => PathHelper.PrefixPref("UserAudioSettings.sound");

        private static string KEY_MUSIC => PathHelper.PrefixPref("UserAudioSettings.music");

        public bool soundOn
        {
            get => _soundOn;
            set
            {
                // Setting the current value again skips the write, the save and the event.
                if (_soundOn == value)
                    return;

                _soundOn = value;
                PlayerPrefs.SetInt(KEY_SOUND, _soundOn ? 1 : 0);
                // Written to disk before listeners run.
                PlayerPrefs.Save();
                SoundOptionChanged.Fire();
            }
        }

        public bool musicOn
        {
            get => _musicOn;
            set
            {
                if (_musicOn == value)
                    return;

                _musicOn = value;
                PlayerPrefs.SetInt(KEY_MUSIC, _musicOn ? 1 : 0);
                PlayerPrefs.Save();
                MusicOptionChanged.Fire();
            }
        }

        public event Action SoundOptionChanged;
        public event Action MusicOptionChanged;
    }
}
