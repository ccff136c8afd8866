/*
 * Stands in for a loader that is supplied later through SetLoader. It forwards isDone and
 * progress, which read false and 0 until a loader is set, and re-raises the wrapped loader's first
 * OnLoaded as its own. With manualStartLoad true, or before a loader is set, StartLoad does
 * nothing.
 */
using System;

namespace NorleTia.Loading
{
	public class WrapperLoader : ILoader
	{
		public WrapperLoader(bool manualStartLoad)
		{
			_manualStartLoad = manualStartLoad;
		}

		public void SetLoader(ILoader wrapped)
		{
			_wrapped = wrapped;
			_wrapped.OnLoaded += LoadCompleteHandler;
		}

		public void Dispose()
		{
			if (_wrapped != null)
			{
				_wrapped.OnLoaded -= LoadCompleteHandler;
				_wrapped.Dispose();
			}
		}

		public event Action<ILoader> OnLoaded;

		public virtual void StartLoad()
		{
			if (_wrapped != null && !_manualStartLoad)
			{
				_wrapped.StartLoad();
			}
		}

		public bool isDone
		{
			get { return _wrapped == null ? false : _wrapped.isDone; }
		}

		public float progress
		{
			get { return _wrapped == null ? 0f : _wrapped.progress; }
		}

		private void LoadCompleteHandler(ILoader loader)
		{
			_wrapped.OnLoaded -= LoadCompleteHandler;
			OnLoaded.Fire(this);
		}

		private readonly bool _manualStartLoad;
		private ILoader _wrapped;
	}
}
