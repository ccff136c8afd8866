/*
 * Channel that also plays shared or looped clips and returns a stoppable source; a looped clip can
 * optionally restart and has a minimum duration.
 */
using UnityEngine;

namespace NorleTia.Audio
{
    public interface IChannelWithShared : IChannel
    {
        ISharedAudioSource PlayShared(AudioClip clip, bool loop, float delay);

        ISharedAudioSource PlayLooped(AudioClip clip, bool restart = false, float minDuration = 0f);
    }
}
