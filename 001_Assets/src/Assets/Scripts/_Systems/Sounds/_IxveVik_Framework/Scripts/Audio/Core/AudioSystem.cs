/*
 * Gives global access to one audio implementation for each channel tag type. Because AudioSystem
 * is a generic static class, each TChannelTag has its own separate Init state. Until Init is
 * called, or after Init(null), channelsCollection and userAudioSettings return shared mock objects
 * rather than null. Callers can use them before setup without null checks.
 * AudioSystemImplementation builds the user settings first and then the channel collection. It
 * passes itself to that collection both as the music-channel query and as the channel factory.
 */
using UnityEngine;

namespace NorleTia.Audio
{
	public static class AudioSystem<TChannelTag>
	{
		/// <summary>
		/// Null until Init, and inited is true exactly when this is non-null.
		/// </summary>
		private static AudioSystemImplementation<TChannelTag> _implementation;

		public static bool inited
		{
			get { return _implementation != null; }
		}

		public static IChannelsCollection<TChannelTag> channelsCollection
		{
			get { return inited ? _implementation.channelsCollection : _mockChannelsCollection; }
		}

		public static IUserAudioSettings userAudioSettings
		{
			get { return inited ? _implementation.userAudioSettings : _mockAudioSettings; }
		}

		public static void Init( AudioSystemImplementation<TChannelTag> implementation )
		{
			_implementation = implementation;
		}

		private static readonly MockChannelsCollection<TChannelTag> _mockChannelsCollection = new MockChannelsCollection<TChannelTag>();
		private static readonly MockAudioSettings _mockAudioSettings = new MockAudioSettings();
	}

	public abstract class AudioSystemImplementation<TChannelTag> : IChannelsInfo<TChannelTag>, IChannelFactory<TChannelTag>
	{
		public ChannelsCollection<TChannelTag> channelsCollection { get; private set; }
		public IUserAudioSettings userAudioSettings { get; private set; }

		/// <summary>
		/// CreateUserAudioSettings must run first, because its result is handed to the channel
		/// collection. These virtual calls run before a subclass constructor body, so overrides
		/// must not depend on fields set there.
		/// </summary>
		public AudioSystemImplementation()
		{
			userAudioSettings = CreateUserAudioSettings();
			channelsCollection = new ChannelsCollection<TChannelTag>( GetDefSettings(), CreatePool(), this, userAudioSettings, this);
		}

		/// <summary>
		/// The tag is not used here; overrides can use it to return a Channel subclass for each
		/// tag.
		/// </summary>
		public virtual Channel CreateChannel( TChannelTag tag, AudioSourcePool audioSourcePool, AudioChannelsSettings settings,NewSoundBehaviour defNewSoundBehaviour )
		{
			return new Channel( audioSourcePool, settings, defNewSoundBehaviour );
		}

		public abstract bool IsMusicChannel( TChannelTag tag );

		protected virtual AudioChannelsSettings GetDefSettings()
		{
			return AudioChannelsSettings.CreateDefault();
		}

		protected virtual IUserAudioSettings CreateUserAudioSettings()
		{
			return new UserAudioSettingsStorage();
		}

		/// <summary>
		/// The pool's host object survives scene loads, so pooled AudioSources stay valid across
		/// scenes.
		/// </summary>
		protected virtual AudioSourcePool CreatePool()
		{
			var go = new GameObject();
			go.name = "AudioSourcePool";
			Object.DontDestroyOnLoad( go );
			return new AudioSourcePool( go );
		}
	}
}
