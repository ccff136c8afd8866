// Stand-in for Unity's AudioClip and AudioSource (engine not available here): nothing is heard. A source plays its
// clip on the engine loop's clock (real time, not scaled): isPlaying and time follow the clip's length as frames pass,
// a clip that does not loop ends on its own, and a source that is disabled or on an inactive object does not play.
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal int samples;
		internal int frequency;

		AudioClip() { }

		/// <summary>In seconds: samples / frequency.</summary>
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

		/// <summary>A silent clip of <paramref name="lengthSamples"/> samples at <paramref name="frequency"/> Hz.</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			if (lengthSamples <= 0) throw new ArgumentException("Length of created clip must be larger than 0");
			if (channels <= 0) throw new ArgumentException("Number of channels in created clip must be greater than 0");
			if (frequency <= 0) throw new ArgumentException("Frequency in created clip must be greater than 0");
			return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
		}
	}

	public sealed class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_audioClip;
		[SerializeField] float m_Volume = 1f;
		[SerializeField] bool m_Mute;
		[SerializeField] bool m_Loop;
		bool _started;
		bool _paused;
		float _startTime;
		float _pausedPosition;

		public AudioClip clip
		{
			get { return m_audioClip; }
			set
			{
				if (value == m_audioClip) return;
				Stop();
				m_audioClip = value;
			}
		}

		/// <summary>From 0 to 1.</summary>
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }

		public bool mute { get { return m_Mute; } set { m_Mute = value; } }

		/// <summary>Changing it while playing keeps the position: a clip that stops looping ends at its end.</summary>
		public bool loop
		{
			get { return m_Loop; }
			set
			{
				if (value == m_Loop) return;
				float elapsed = Elapsed();
				if (_started && !_paused && Ended(elapsed)) _started = false;
				float position = Position(elapsed);
				m_Loop = value;
				if (_started && !_paused && elapsed > 0f) _startTime = Now - position;
			}
		}

		/// <summary>True from Play (or PlayDelayed, during the delay too) until the clip ends or Stop; false while paused.</summary>
		public bool isPlaying { get { return _started && !_paused && isActiveAndEnabled && !Ended(Elapsed()); } }

		/// <summary>The playback position in seconds; 0 when stopped or ended.</summary>
		public float time
		{
			get
			{
				if (!_started || !isActiveAndEnabled) return 0f;
				if (_paused) return _pausedPosition;
				float elapsed = Elapsed();
				return Ended(elapsed) ? 0f : Position(elapsed);
			}
		}

		public void Play() { PlayDelayed(0f); }

		public void PlayDelayed(float delay)
		{
			if (!isActiveAndEnabled)
			{
				Debug.LogWarning("Can not play a disabled audio source", this);
				return;
			}
			if (!m_audioClip)
			{
				_started = false;
				return;
			}
			_started = true;
			_paused = false;
			_startTime = Now + Mathf.Max(0f, delay);
		}

		public void Stop()
		{
			_started = false;
			_paused = false;
		}

		public void Pause()
		{
			if (!isPlaying) return;
			_pausedPosition = Position(Elapsed());
			_paused = true;
		}

		public void UnPause()
		{
			if (!_paused) return;
			_paused = false;
			_startTime = Now - _pausedPosition;
		}

		/// <summary>Disabling the source stops it, as in Unity.</summary>
		internal override void OnEnabledChanged(bool value)
		{
			if (!value) Stop();
		}

		static float Now { get { return Time.unscaledTime; } }

		float Elapsed() { return Now - _startTime; }

		float Position(float elapsed)
		{
			if (elapsed <= 0f) return 0f;
			float length = m_audioClip ? m_audioClip.length : 0f;
			if (length <= 0f) return 0f;
			return m_Loop ? elapsed % length : Mathf.Min(elapsed, length);
		}

		bool Ended(float elapsed) { return !m_Loop && (!m_audioClip || elapsed >= m_audioClip.length); }
	}
}
