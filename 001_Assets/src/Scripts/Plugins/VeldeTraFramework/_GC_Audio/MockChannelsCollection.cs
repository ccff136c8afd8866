/*
 * Channel collection that plays nothing. Every tag maps to the one channel created in the
 * constructor, which stores volume and mute values but ignores play, stop and pause.
 * SharedAudioSourceWrap, also used by ChannelWithShared, forwards Stop to the wrapped source at
 * most once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NorleTia.Audio
{
    public class MockChannelsCollection<TChannelTag> : IChannelsCollection<TChannelTag>
    {
        private IChannel[] _mockChannels;

        public MockChannelsCollection()
        {
            _mockChannels = new IChannel[] { new MockChannel() };
        }

        public IEnumerable<IChannel> GetAllChannels()
        {
            return _mockChannels;
        }

        public IChannel GetChannel(TChannelTag tag)
        {
            // The tag is ignored, and GetChannel returns the same instance that GetAllChannels
            // holds.
            return _mockChannels[0];
        }

        private class MockChannel : IChannel
        {
            public MockChannel()
            {
                settings = AudioChannelsSettings.CreateDefault();
            }
            public AudioChannelsSettings settings { get; private set; }

            public bool masterMute { get; set; }
            public float masterVolume { get; set; }
            public bool mute { get; set; }
            public float volume { get; set; }
            /// <summary>
            /// Never reports playing, so IsPlayingAny over this collection is false.
            /// </summary>
            public bool isPlaying { get { return false; } }
            public void Play(AudioClip clip, NewSoundBehaviour newSoundBehaviour, bool loop, float delay) { }
            public ISharedAudioSource PlayShared(AudioClip clip, bool loop, float delay)
            {
                // Wraps null, so Stop on the result does nothing.
                return new SharedAudioSourceWrap(null);
            }
            public void Stop() { }

            public void Pause()
            {
            }

            public void UnPause()
            {
            }
        }
    }

    class SharedAudioSourceWrap : ISharedAudioSource
    {
        private ISharedAudioSource _value;
        public SharedAudioSourceWrap(ISharedAudioSource value)
        {
            _value = value;
        }

        public void Stop()
        {
            // The reference is dropped after the first Stop, so later calls on this wrapper do not
            // reach the source again.
            if (_value != null)
            {
                _value.Stop();
                _value = null;
            }
        }
    }
}
