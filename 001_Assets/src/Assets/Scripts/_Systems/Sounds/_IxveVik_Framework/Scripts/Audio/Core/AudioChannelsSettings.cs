/*
 * Holds a channel's full volume, mute volume and default fade time as plain public fields;
 * CreateDefault gives 1, 0 and 0.3.
 */
namespace NorleTia.Audio
{
	public class AudioChannelsSettings
	{
		public AudioChannelsSettings( float normalVolume, float muteVolume, float defaultFadeTime )
		{
			this.normalVolume = normalVolume;
			this.muteVolume = muteVolume;
			this.defaultFadeTime = defaultFadeTime;
		}

		/// <summary>
		/// Returns an independent copy, so changing the clone's fields leaves this instance as it
		/// was.
		/// </summary>
		public AudioChannelsSettings Clone()
		{
			return new AudioChannelsSettings( normalVolume, muteVolume, defaultFadeTime );
		}
		
		public static AudioChannelsSettings CreateDefault()
		{
			return new AudioChannelsSettings( normalVolume: 1, muteVolume: 0f, defaultFadeTime: 0.3f );
		}
		
		public float normalVolume;
		public float muteVolume;

		public float defaultFadeTime;
	}
}
