/*
 * User sound and music on/off toggles, with one change event for each.
 */
using System;

namespace NorleTia.Audio
{
    public interface IUserAudioSettings
    {
        bool soundOn { get; set; }
        bool musicOn { get; set; }

        event Action SoundOptionChanged;
        event Action MusicOptionChanged;
    }
}
