// Stand-in for Unity's ParticleSystem (engine not available here): no particles are made or drawn. It keeps its start
// colour, whether it emits, and whether it plays, is paused or stopped, with the time it has been simulated.
using System;

namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		[Serializable]
		public struct MinMaxGradient
		{
			[SerializeField] Color m_Color;

			public MinMaxGradient(Color color) { m_Color = color; }
		}

		/// <summary>A handle on the system's main settings: setting through a copy changes the system, as in Unity.</summary>
		public struct MainModule
		{
			readonly ParticleSystem _system;

			internal MainModule(ParticleSystem system) { _system = system; }

			public MinMaxGradient startColor { get { return _system.m_StartColor; } set { _system.m_StartColor = value; } }
		}

		/// <summary>A handle on the system's emission settings: setting through a copy changes the system, as in Unity.</summary>
		public struct EmissionModule
		{
			readonly ParticleSystem _system;

			internal EmissionModule(ParticleSystem system) { _system = system; }

			public bool enabled { get { return _system.m_EmissionEnabled; } set { _system.m_EmissionEnabled = value; } }
		}

		[SerializeField] MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
		[SerializeField] bool m_EmissionEnabled = true;
		bool _playing;
		bool _paused;
		float _time;
		float _resumedAt;

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }

		/// <summary>Plays from where it stands: from a pause or a simulation it goes on, otherwise it starts again.</summary>
		public void Play(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				if (ps._playing && !ps._paused) continue;
				if (!ps._paused) ps._time = 0f;
				ps._playing = true;
				ps._paused = false;
				ps._resumedAt = Time.time;
			}
		}

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				ps._playing = false;
				ps._paused = false;
				ps._time = 0f;
			}
		}

		/// <summary>Removes the particles, of which there are none here; play state and time stay as they are.</summary>
		public void Clear() { }

		/// <summary>Runs <paramref name="t"/> seconds at once, from the start when <paramref name="restart"/>, and leaves the system paused.</summary>
		public void Simulate(float t, bool withChildren, bool restart)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				ps._time = (restart ? 0f : ps.SimulatedTime()) + t;
				ps._playing = true;
				ps._paused = true;
			}
		}

		float SimulatedTime() { return _playing && !_paused ? _time + (Time.time - _resumedAt) : _time; }

		ParticleSystem[] Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		}
	}
}
