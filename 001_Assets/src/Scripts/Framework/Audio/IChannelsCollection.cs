/*
 * Gives every channel, or the one for a given tag.
 */
using System.Collections.Generic;

namespace NorleTia.Audio
{
    public interface IChannelsCollection<TChannelTag>
    {
        IEnumerable<IChannel> GetAllChannels();

        IChannel GetChannel(TChannelTag tag);
    }
}
