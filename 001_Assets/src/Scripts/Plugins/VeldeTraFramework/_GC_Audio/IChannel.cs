/*
 * Short play calls for a channel. Each passes NewSoundBehaviour.Undefined instead of choosing an
 * interrupt policy, and the three differ only in loop and delay.
 */
using UnityEngine;

namespace NorleTia.Audio
{
    public static class ChannelPlayExtention
    {
        public static void PlayLooped(this IChannel c, AudioClip clip)
        {
            c.Play(clip, NewSoundBehaviour.Undefined, true, 0f);
        }

        public static void Play(this IChannel c, AudioClip clip)
        {
            c.Play(clip, NewSoundBehaviour.Undefined, false, 0);
        }

        public static void PlayWithDelay(this IChannel c, AudioClip clip, float delay)
        {
            c.Play(clip, NewSoundBehaviour.Undefined, false, delay);
        }
    }
}
