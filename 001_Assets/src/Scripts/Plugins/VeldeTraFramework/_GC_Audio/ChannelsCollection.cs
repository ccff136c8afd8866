/*
 * Keeps one audio channel per tag and creates it through the channel factory on first request.
 * Each new channel gets its own Clone() of the default settings and a new-sound policy by kind:
 * music channels interrupt all others, and other channels interrupt only the same sound. Master
 * mute follows the user's music or sound option and is applied again to every existing channel
 * whenever either option changes.
 */
using System.Collections.Generic;

namespace NorleTia.Audio
{
    public class ChannelsCollection<TChannelTag> : IChannelsCollection<TChannelTag>
    {
        readonly AudioSourcePool _audioSourcePool;
        readonly AudioChannelsSettings _defaultSettings;
        readonly Dictionary<TChannelTag, IChannel> _channels = new Dictionary<TChannelTag, IChannel>();
        readonly IChannelsInfo<TChannelTag> _channelsInfo;
        readonly IUserAudioSettings _userAudioSettings;
        readonly IChannelFactory<TChannelTag> _channelFactory;

        public ChannelsCollection(AudioChannelsSettings defSettings, AudioSourcePool audioSourcePool, IChannelsInfo<TChannelTag> channelsInfo, IUserAudioSettings userAudioSettings, IChannelFactory<TChannelTag> channelFactory)
        {
            _defaultSettings = defSettings;
            _audioSourcePool = audioSourcePool;
            _channelsInfo = channelsInfo;
            _userAudioSettings = userAudioSettings;
            _userAudioSettings.MusicOptionChanged += OnOptionChanged;
            _userAudioSettings.SoundOptionChanged += OnOptionChanged;
            this._channelFactory = channelFactory;
        }

        public IEnumerable<IChannel> GetAllChannels()
        {
            // Includes only channels already requested through GetChannel.
            return _channels.Values;
        }

        public IChannel GetChannel(TChannelTag tag)
        {
            IChannel res;
            if (!_channels.TryGetValue(tag, out res))
            {
                // An unknown tag creates and caches its channel, so later calls return the same
                // instance.
                res = CreateAndSetupChanell(tag);
                _channels.Add(tag, res);
            }
            
            return res;
        }

        private Channel CreateAndSetupChanell(TChannelTag tag)
        {
            var newSoundBehaviour = NewSoundBehaviour.InterruptOnlyTheSameSounds;
            if (_channelsInfo.IsMusicChannel(tag))
                newSoundBehaviour = NewSoundBehaviour.InterruptAllOthers;

            var resChannel = _channelFactory.CreateChannel(tag, _audioSourcePool, _defaultSettings.Clone(), newSoundBehaviour);
            // Mute is set before the channel is handed out, so the channel starts in line with the
            // user's options.
            UpdateChannelMute(resChannel, tag);

            return resChannel;
        }

        private void OnOptionChanged()
        {
            // Both music and sound changes use this handler, so either one re-checks every
            // channel.
            foreach (var kv in _channels)
                UpdateChannelMute(kv.Value, kv.Key);
        }

        private void UpdateChannelMute(IChannel c, TChannelTag tag)
        {
            var isMusic = _channelsInfo.IsMusicChannel(tag);
            if (isMusic)
                c.masterMute = !_userAudioSettings.musicOn;
            else
                c.masterMute = !_userAudioSettings.soundOn;
        }
    }
}
