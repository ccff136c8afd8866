/*
 * Wraps Resources.UnloadUnusedAssets as a loader. StartLoad begins the asynchronous unload and
 * hooks the dispatcher's per-frame update, which polls the operation and, once it is done, unhooks
 * itself and raises OnLoaded. Until StartLoad is called, isDone is false and progress is 0.
 */
using System;
using UnityEngine;

namespace NorleTia.Loading
{
	public class ResourceUnloadProcess : ILoader
	{
		public event Action<ILoader> OnLoaded;

		public void StartLoad()
		{
			_asyncOperation = Resources.UnloadUnusedAssets();
			EventDispatcher.instance.OnUpdate += OnUpdate;
		}

		public bool isDone
		{
			get { return _asyncOperation != null && _asyncOperation.isDone; }
		}

		public float progress
		{
			get
			{
				if (_asyncOperation != null)
				{
					return _asyncOperation.progress;
				}
				return 0f;
			}
		}

		public void Dispose()
		{
			if (EventDispatcher.instance != null)
			{
				EventDispatcher.instance.OnUpdate -= OnUpdate;
			}
		}

		private void OnUpdate()
		{
			if (_asyncOperation.isDone)
			{
				EventDispatcher.instance.OnUpdate -= OnUpdate;
				OnLoaded.Fire(this);
			}
		}

		private AsyncOperation _asyncOperation;
	}
}
