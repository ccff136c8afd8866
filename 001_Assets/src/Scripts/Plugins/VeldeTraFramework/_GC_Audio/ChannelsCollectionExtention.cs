/*
 * Applies mute, fade, stop and playing checks across every channel the collection currently holds.
 * Channels never requested are not affected.
 */
using System.Collections.Generic;
using System.Linq;

namespace NorleTia.Audio
{
    public static class ChannelsCollectionExtention
    {
        public static void MuteAll<TChannelTag>(this IChannelsCollection<TChannelTag> cc, float fadeDuration)
        {
            cc.GetAllChannels().ForEach(c => c.Mute(fadeDuration));
        }

        public static void MuteAllExcept<TChannelTag>(this IChannelsCollection<TChannelTag> cc, TChannelTag tag, float fadeDuration)
        {
            // GetChannel may create the kept channel if it does not exist yet. That channel is
            // unmuted, then every other channel is muted with the same fade.
            var skip = cc.GetChannel(tag);
            if (skip != null)
                skip.Unmute(fadeDuration);

            // Channels are compared by reference, so only the kept instance itself is skipped.
            cc.GetAllChannels().Where(c => c != skip).ForEach(c => c.Mute(fadeDuration));
        }

        public static void UnmuteAll<TChannelTag>(this IChannelsCollection<TChannelTag> cc, float fadeDuration)
        {
            cc.GetAllChannels().ForEach(c => c.Unmute(fadeDuration));
        }

        public static void StopAll<TChannelTag>(this IChannelsCollection<TChannelTag> cc)
        {
            cc.GetAllChannels().ForEach(c => c.Stop());
        }

        public static bool IsPlayingAny<TChannelTag>(this IChannelsCollection<TChannelTag> cc)
        {
            // Stops at the first channel that reports isPlaying.
            return cc.GetAllChannels().Any(c => c.isPlaying);
        }

        public static void FadeOutAndStopAll<TChannelTag>(this IChannelsCollection<TChannelTag> cc, float fadeDuration)
        {
            cc.GetAllChannels().ForEach(c => c.FadeOutAndStop(fadeDuration));
        }

        public static void FadeOutAndPauseAll<TChannelTag>(this IChannelsCollection<TChannelTag> cc, float fadeDuration)
        {
            cc.GetAllChannels().ForEach(c => c.FadeOutAndPause(fadeDuration));
        }
    }
}
