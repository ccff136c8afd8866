/*
 * Base for loaders that call SetDone when they finish. SetDone releases resources through
 * ClearAll, marks the loader done so progress reads 1, and then raises OnLoaded.
 */
using System;
using NorleTia.Loading;

namespace NorleTia.Loading
{
	public abstract class BaseLoader : ILoader
	{
		public event Action<ILoader> OnLoaded;
		public bool isDone { get { return _isDone; } }
		public virtual float progress { get { return _isDone ? 1f : 0f; } }
		public abstract void StartLoad();
		protected abstract void ClearAll();

		public void Dispose()
		{
			ClearAll();
		}

		protected void SetDone()
		{
			ClearAll();
			_isDone = true;
			OnLoaded.Fire(this);
		}

		private bool _isDone;
	}
}
