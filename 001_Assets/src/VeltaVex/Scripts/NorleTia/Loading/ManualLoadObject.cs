/*
 * Loader that outside code drives by hand. StartLoad only records loadStarted, callers set
 * progress (clamped to 0..1) as work advances, and SetDone marks it done, pins progress at 1 and
 * raises OnLoaded.
 */
using System;
using UnityEngine;

namespace NorleTia.Loading
{
	public class ManualLoadObject : ILoader
	{
		public ManualLoadObject()
		{
		}

		public void SetDone()
		{
			_isDone = true;
			_progress = 1f;
			OnLoaded.Fire(this);
		}

		public bool loadStarted { get; private set; }

		public void Dispose()
		{
		}

		public event Action<ILoader> OnLoaded;
		public bool isDone { get { return _isDone; } }

		public float progress
		{
			get { return _isDone ? 1f : _progress; }
			set { _progress = Mathf.Clamp01(value); }
		}

		public void StartLoad()
		{
			loadStarted = true;
		}

		private float _progress;
		private bool _isDone;
	}
}
