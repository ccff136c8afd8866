/*
 * Reference-counted entry that several users can share. Play and PlayLoop each add one hold and
 * Stop releases one, and the sound stops only when no holds remain.
 */
using UnityEngine;

namespace NorleTia.Audio
{
	public class ChannelEntryShared  : BaseChannelEntry, ISharedAudioSource
	{
		public ChannelEntryShared( AudioSourcePool pool, AudioClip clip ) : base( pool, clip )
		{
		}

		public void Play( bool loop, float delay )
		{
			PlayInternal( loop, delay );
			++_shareCount;
		}

		/// <summary>
		/// An entry that is already playing is left running unless restart is set. A positive
		/// minDuration adds an extra hold that a timer releases later. For example, minDuration 2
		/// gives a count of 2, and a caller's Stop drops it to 1 so the sound keeps playing. The
		/// timer's Stop at 2 seconds then drops it to 0 and the sound stops.
		/// </summary>
		public void PlayLoop( bool restart = false , float minDuration = 0f)
		{
			if( state != States.Playing || restart )
				PlayInternal( true, 0f );
			++_shareCount;

			if( minDuration > 0f )
			{
				++_shareCount;
				Singleton<global::Timer>.instance.AddDelayCall( new ActionWrap(Stop).Fire, minDuration );
			}
		}

		public void Stop()
		{
			--_shareCount;

			// Using <= 0 means extra Stop calls still stop the sound; the count may then go
			// negative.
			if( _shareCount <= 0 )
				StopInternal();
		}

		class ActionWrap
		{
			public ActionWrap( System.Action action )
			{
				_action = action;
			}

			public void Fire()
			{
				_action();
			}

			private System.Action _action;
		}

		private int _shareCount = 0;
	}
}
