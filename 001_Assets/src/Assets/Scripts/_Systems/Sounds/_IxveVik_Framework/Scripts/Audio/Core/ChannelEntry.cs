/*
 * Channel entry used once per sound; Play forwards to the base restart-and-play logic.
 */
using UnityEngine;

namespace NorleTia.Audio
{
	public class ChannelEntry : BaseChannelEntry, System.IDisposable
	{
		public ChannelEntry( AudioSourcePool pool, AudioClip clip ) : base( pool, clip )
		{
		}

		public void Play( bool loop, float delay, bool shared = false)
		{
			PlayInternal( loop, delay );
		}
	}
}
