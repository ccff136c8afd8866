/*
 * Loads a scene through SceneManager.LoadSceneAsync. A coroutine on the dispatcher waits for the
 * operation to finish and then raises OnLoaded. isDone and progress read from the operation and
 * stay false and 0 before StartLoad. The weight is only exposed through progressWeightMultiplier.
 */
#define LOG
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace NorleTia.Loading
{
	public class SceneLoader : ILoader
	{
		public event Action<ILoader> OnLoaded;

		public SceneLoader(string sceneName, float weight, LoadSceneMode loadSceneMode)
		{
			_sceneName = sceneName;
			_weight = weight;
			_loadSceneMode = loadSceneMode;
		}

		public void Dispose()
		{
			// Drops every subscriber, so a load that finishes later notifies no one.
			OnLoaded = null;
		}

		public void StartLoad()
		{
			// This call is compiled only because LOG is defined at the top of this file.
			Log.Trace("[SceneLoader] Load Scene {0}", _sceneName);

			_loadSceneOperation = SceneManager.LoadSceneAsync(_sceneName, _loadSceneMode);

			EventDispatcher.instance.StartCoroutine(WaitForLoadComplete());
		}

		public bool isDone
		{
			get { return _loadSceneOperation == null ? false : _loadSceneOperation.isDone; }
		}

		public float progress
		{
			get { return _loadSceneOperation == null ? 0f : _loadSceneOperation.progress; }
		}

		public float progressWeightMultiplier
		{
			get { return _weight; }
		}

		private IEnumerator WaitForLoadComplete()
		{
			yield return _loadSceneOperation;
			OnLoaded.Fire(this);
		}

		private readonly string _sceneName;
		private readonly float _weight;
		private readonly LoadSceneMode _loadSceneMode;
		private AsyncOperation _loadSceneOperation;
	}
}
