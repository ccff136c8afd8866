/*
 * One audio channel with master and per-channel mute and volume, a playing flag, and play, stop,
 * pause and resume controls; Play takes a clip, a new-sound rule, a loop flag and a delay.
 */
using UnityEngine;

namespace NorleTia.Audio
{
    public interface IChannel
    {
        AudioChannelsSettings settings { get; }
        bool masterMute { get; set; }
        float masterVolume { get; set; }
        bool mute { get; set; }
        float volume { get; set; }
        bool isPlaying { get; }

        void Play(AudioClip clip,
                  NewSoundBehaviour newSoundBehaviour,
                  bool loop, float delay);

        void Stop();
        void Pause();
        void UnPause();
    }
}
