/*
 * Adds shared sources to a channel, with one entry per clip reused by every PlayShared or
 * PlayLooped call for that clip. Each call first drops entries that are no longer playing, then
 * starts or continues the entry and returns a new wrapper around it. The base channel's stop,
 * pause, unpause, mute, volume and cleanup hooks are extended to the shared entries, so those
 * entries follow the channel's state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace NorleTia.Audio
{
    public class ChannelWithShared : Channel, IChannelWithShared
    {
        private readonly List<ChannelEntryShared> _sharedEntries = new List<ChannelEntryShared>();

        public ChannelWithShared(AudioSourcePool audioSourcePool, AudioChannelsSettings settings, NewSoundBehaviour defNewSoundBehaviour) : base(audioSourcePool, settings, defNewSoundBehaviour) { }
        public ISharedAudioSource PlayShared(AudioClip clip, bool loop, float delay)
        {
            CleanupNotPlayingSources();

            // The clip decides reuse: a second request for a clip already held drives the existing
            // entry instead of adding a source.
            var entry = FindSharedEntry(clip);
            if (entry == null)
                entry = AddSharedEntry(clip);

            entry.Play(loop, delay);

            return new SharedAudioSourceWrap(entry);
        }

        public ISharedAudioSource PlayLooped(AudioClip clip, bool restart = false, float minDuration = 0f)
        {
            CleanupNotPlayingSources();

            var entry = FindSharedEntry(clip);
            if (entry == null)
                entry = AddSharedEntry(clip);

            entry.PlayLoop(restart, minDuration);

            return new SharedAudioSourceWrap(entry);
        }

        /// <summary>
        /// Counts as playing while any shared entry is in the Playing state, even when the base
        /// channel is idle.
        /// </summary>
        public override bool isPlaying => base.isPlaying || _sharedEntries.Any(e => e.state == BaseChannelEntry.States.Playing);

        protected override void OnStop()
        {
            _sharedEntries.ForEach(e => e.Stop());
        }

        protected override void OnPause()
        {
            _sharedEntries.ForEach(e => e.Pause());
        }

        protected override void OnUnPause()
        {
            _sharedEntries.ForEach(e => e.UnPause());
        }

        protected override void OnUpdateMute()
        {
            _sharedEntries.ForEach(e => e.mute = finalMute);
        }

        protected override void OnUpdateVolume()
        {
            _sharedEntries.ForEach(e => e.volume = finalVolume);
        }

        protected override void OnCleanupFinishedSources()
        {
            // Removes only entries in the Finished state; paused entries are removed by
            // OnCleanupPausedSources.
            RemoveAllDisposable(_sharedEntries, e => e.state == BaseChannelEntry.States.Finished);
        }

        protected override void OnCleanupPausedSources()
        {
            RemoveAllDisposable(_sharedEntries, e => e.state == BaseChannelEntry.States.Paused);
        }

        private ChannelEntryShared AddSharedEntry(AudioClip clip)
        {
            var res = new ChannelEntryShared(audioPool, clip);
            // A new entry takes the channel's current final volume and mute, so it matches the
            // entries created earlier.
            res.volume = finalVolume;
            res.mute = finalMute;
            _sharedEntries.Add(res);
            return res;
        }

        ChannelEntryShared FindSharedEntry(AudioClip clip)
        {
            return _sharedEntries.FirstOrDefault(e => e.clip == clip);
        }
    }
}
