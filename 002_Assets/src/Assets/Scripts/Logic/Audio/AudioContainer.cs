/*
 * A Unity asset created from the M3 menu. Lookups go by channel first through GetChannelContent
 * and then by tag through GetSourceByTag. Each lookup takes the first match in array order and
 * gives null when nothing matches.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Audio
{
    /// <summary> The game's sounds: for each audio channel, the clip of each event tag. </summary>
    [CreateAssetMenu(fileName = "AudioContainer", menuName = "M3/AudioContainer")]
    public class AudioContainer : ScriptableObject
    {
        [Serializable]
        public class Source
        {
            public EAudioEventTag tag;
            public AudioClip clip;
        }

        [Serializable]
        public class ChannelContent
        {
            public EAudioChannel channel;
            public Source[] sources = new Source[0];

            public AudioClip GetSourceByTag(EAudioEventTag tag)
            {
                // Gives null both when no source has the tag and when the matching source has no
                // clip.
                var source = sources.FirstOrDefault(x => x.tag == tag);
                return source != null ? source.clip : null;
            }
        }

        [SerializeField]
        private ChannelContent[] _channels = new ChannelContent[0];

        public ChannelContent GetChannelContent(EAudioChannel channel)
        {
            return _channels.FirstOrDefault(x => x.channel == channel);
        }
    }
}
