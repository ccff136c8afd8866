/*
 * Wraps one AudioSource taken from the pool at construction and plays a single clip on it. Dispose
 * gives the source back to the pool. After Dispose, state reads Finished, but clip, volume, mute
 * and Pause touch the null source.
 */
using System;
using UnityEngine;

namespace NorleTia.Audio
{
	public class BaseChannelEntry : IDisposable
	{
		public enum States
		{
			Playing,
			Paused,
			Finished,
		}

		public BaseChannelEntry( AudioSourcePool pool, AudioClip clip  )
		{
			_pool = pool;
			_source = pool.GetObject();
			_source.clip = clip;
		}

		/// <summary>
		/// The paused flag is checked before isPlaying, because a paused AudioSource reports
		/// isPlaying as false and would otherwise look Finished.
		/// </summary>
		public States state
		{
			get
			{
				if( _source == null )
					return States.Finished;

				if( _paused == true )
					return States.Paused;

				return _source.isPlaying ? States.Playing : States.Finished;
			}
		}

		public AudioClip clip
		{
			get { return _source.clip; }
		}

		public float volume
		{
			get { return _source.volume; }
			set { _source.volume = value; }
		}

		public bool mute
		{
			get { return _source.mute; }
			set { _source.mute = value; }
		}

		/// <summary>
		/// Stopping first makes a repeated play restart from the beginning. A delay of zero or less
		/// plays at once.
		/// </summary>
		protected void PlayInternal( bool loop, float delay )
		{
			if( _source.isPlaying )
				_source.Stop();
			
			_source.loop = loop;
			
			if( delay > 0 )
				_source.PlayDelayed( delay );
			else
				_source.Play();
		}

		protected void StopInternal()
		{
			if( _source != null )
				_source.Stop();
		}

		/// <summary>
		/// The flag keeps repeated Pause or UnPause calls from reaching the source more than once.
		/// </summary>
		public void Pause()
		{
			if( _paused == false )
			{
				_paused = true;
				_source.Pause();
			}
		}

		public void UnPause()
		{
			if( _paused == true )
			{
				_source.UnPause();
				_paused = false;
			}
		}

		/// <summary>
		/// Stops a playing or paused source before returning it, so the pool never hands out a
		/// sound that is still going. Setting the field to null makes a second Dispose do nothing.
		/// </summary>
		public void Dispose()
		{
			if( _source != null )
			{
				if( state != States.Finished )
					_source.Stop();

				_pool.ReturnObject( _source );
				_source = null;
			}
		}


		private readonly AudioSourcePool _pool;
		private AudioSource  _source;
		private bool _paused;
	}
}
