/*
 * Mixes any number of overlapping sounds, one pooled entry per playing clip. The volume pushed to
 * every entry is volume times masterVolume, and the mute is mute OR masterMute. A setter pushes
 * these again only when its value really changes. New entries are given the same values in
 * AddEntry. Play first applies the interrupt policy, then disposes every paused and finished
 * entry, and only then adds the new entry. The protected On* methods are hooks called after each
 * operation, for subclasses to extend.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace NorleTia.Audio
{
	public class Channel : IChannel
	{
		public Channel( AudioSourcePool audioSourcePool, AudioChannelsSettings settings, NewSoundBehaviour defNewSoundBehaviour )
		{
			_audioSourcePool = audioSourcePool;
			_settings = settings;

			// Undefined is resolved here once, so Play only has to map Undefined to this stored
			// default.
			if( defNewSoundBehaviour == NewSoundBehaviour.Undefined )
				defNewSoundBehaviour = NewSoundBehaviour.InterruptAllOthers;

			_defNewSoundBehaviour = defNewSoundBehaviour;

			// The channel starts at the settings' normal volume, with master volume 1 and neither
			// mute set.
			_curVolume = _settings.normalVolume;
			_masterVolume = 1;

			_entries = new List<ChannelEntry>();
		}

		public AudioChannelsSettings settings
		{
			get { return _settings; }
		}

		public bool masterMute
		{
			get { return _masterMute; }
			set
			{
				if( _masterMute != value )
				{
					_masterMute = value;
					UpdateMute();
				}
			}
		}

		public float masterVolume
		{
			get { return _masterVolume; }
			set
			{
				// Approximately skips float noise, so near-equal assignments do not loop over
				// every entry again.
				if (!Mathf.Approximately(_masterVolume, value))
				{
					_masterVolume = value;
					UpdateVolume();
				}
			}
		}

		public bool mute
		{
			get { return _mute; }
			set
			{
				if( _mute != value )
				{
					_mute = value;
					UpdateMute();
				}
			}
		}

		public float volume
		{
			get { return _curVolume; }
			set
			{
				if (!Mathf.Approximately(_curVolume, value))
				{
					_curVolume = value;
					UpdateVolume();
				}
			}
		}

		/// <summary>
		/// Cleanup runs before the null check, so a null clip under InterruptAllOthers still stops
		/// every sound and then only logs a warning. Paused entries are disposed by any Play call,
		/// whatever the behaviour. With InterruptOnlyTheSameSounds, only entries whose clip is the
		/// same reference are stopped.
		/// </summary>
		public void Play( AudioClip clip, NewSoundBehaviour newSoundBehaviour, bool loop, float delay )
		{
			if( newSoundBehaviour == NewSoundBehaviour.Undefined )
				newSoundBehaviour = _defNewSoundBehaviour;

			if( newSoundBehaviour == NewSoundBehaviour.InterruptAllOthers )
				CleanupEntries( e => true );
			else if( newSoundBehaviour == NewSoundBehaviour.InterruptOnlyTheSameSounds )
				CleanupEntries( e => e.clip == clip );

			CleanupNotPlayingSources();

			if( clip == null )
			{
				Debug.LogWarning( "[Channel] null audio clip" );
				return;
			}
			
			// Volume and mute are applied in AddEntry before Play, so the sound never starts at
			// the source's old level. For example, volume 0.5 and master 0.8 start it at 0.4.
			var entry = AddEntry( clip );
			entry.Play( loop, delay );
		}

		public void Stop()
		{
			CleanupEntries( e => true );
			OnStop();
		}

		/// <summary>
		/// Finished entries are removed first, so only live sounds are marked paused.
		/// </summary>
		public void Pause()
		{
			CleanupFinishedSources();
			_entries.ForEach( e => e.Pause() );
			OnPause();
		}

		/// <summary>
		/// Cleanup runs after unpausing, so resumed entries read Playing again and only sounds that
		/// had already ended are disposed.
		/// </summary>
		public void UnPause()
		{
			_entries.ForEach( e => e.UnPause() );
			OnUnPause();
			CleanupFinishedSources();
		}

		/// <summary>
		/// Paused entries do not count, so a fully paused channel reports false.
		/// </summary>
		public virtual bool isPlaying
		{
			get { return _entries.Any( e => e.state == BaseChannelEntry.States.Playing ); }
		}

		protected virtual void OnStop()
		{
		}

		protected virtual void OnPause()
		{
		}

		protected virtual void OnUnPause()
		{
		}

		protected virtual void OnUpdateMute()
		{
		}

		protected virtual void OnUpdateVolume()
		{
		}

		protected virtual void OnCleanupPausedSources()
		{
		}

		protected virtual void OnCleanupFinishedSources()
		{
		}

		protected bool finalMute
		{
			get { return _mute || _masterMute; }
		}

		protected float finalVolume
		{
			get { return _curVolume * _masterVolume; }
		}

		protected AudioSourcePool audioPool
		{
			get { return _audioSourcePool; }
		}

		protected void CleanupNotPlayingSources()
		{
			CleanupPausedSources();
			CleanupFinishedSources();
		}

		/// <summary>
		/// Walks backwards so that RemoveAt never shifts an index not yet visited. Each matched
		/// item is disposed before it is removed.
		/// </summary>
		protected static void RemoveAllDisposable<T>( IList<T> list, System.Predicate<T> predicate )
			where T : System.IDisposable
		{
			for( int i = list.Count - 1; i >= 0; i-- )
			{
				var entry = list[i];
				if( predicate( entry ) )
				{
					entry.Dispose();
					list.RemoveAt( i );
				}
			}
		}

		private void UpdateMute()
		{
			_entries.ForEach( e => e.mute = finalMute );
			OnUpdateMute();
		}

		private void UpdateVolume()
		{
			_entries.ForEach( e => e.volume = finalVolume );
			OnUpdateVolume();
		}

		private void CleanupPausedSources()
		{
			CleanupEntries( e => e.state == BaseChannelEntry.States.Paused );
			OnCleanupPausedSources();
		}

		private void CleanupFinishedSources()
		{
			CleanupEntries( e => e.state == BaseChannelEntry.States.Finished );
			OnCleanupFinishedSources();
		}

		private ChannelEntry AddEntry( AudioClip clip )
		{
			var newEntry = new ChannelEntry( _audioSourcePool, clip );
			newEntry.volume = finalVolume;
			newEntry.mute = finalMute;
			_entries.Add( newEntry );
			return newEntry;
		}

		/// <summary>
		/// Disposing an entry returns its AudioSource to the pool.
		/// </summary>
		private void CleanupEntries( System.Predicate<ChannelEntry> predicate )
		{
			RemoveAllDisposable( _entries, predicate );
		}

		private readonly AudioSourcePool _audioSourcePool;
		private readonly NewSoundBehaviour _defNewSoundBehaviour;
		private readonly AudioChannelsSettings _settings;
		private readonly List<ChannelEntry> _entries;
		private float _curVolume;
		private bool _mute;
		private float _masterVolume;
		private bool _masterMute;
	}
}
