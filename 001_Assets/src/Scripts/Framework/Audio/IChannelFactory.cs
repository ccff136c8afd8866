/*
 * Creates a channel for a tag from an audio source pool, channel settings and a default new-sound
 * rule.
 */
namespace NorleTia.Audio
{
    public interface IChannelFactory<TChannelTag>
    {
        Channel CreateChannel(TChannelTag tag, AudioSourcePool audioSourcePool,
                              AudioChannelsSettings settings, NewSoundBehaviour defNewSoundBehaviour);
    }
}
