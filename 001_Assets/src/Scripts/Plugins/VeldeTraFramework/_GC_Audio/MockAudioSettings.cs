/*
 * Reports sound and music as off, ignores writes and discards event handlers, so no option change
 * is ever signalled.
 */
using System;

namespace NorleTia.Audio
{
    public class MockAudioSettings : IUserAudioSettings
    {
        public bool soundOn { get { return false; } set { } }
        public bool musicOn { get { return false; } set { } }

        public event Action MusicOptionChanged
        {
            add {}
            remove {}
        }

        public event Action SoundOptionChanged
        {
            add {}
            remove {}
        }
    }
}
