/*
 * Tells whether a channel tag belongs to a music channel.
 */
namespace NorleTia.Audio
{
    public interface IChannelsInfo<TChannelTag>
    {
        bool IsMusicChannel(TChannelTag tag);
    }
}
