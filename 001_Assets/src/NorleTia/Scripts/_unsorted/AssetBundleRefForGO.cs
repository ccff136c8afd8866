/*
 * Loads one prefab from an asset bundle through AssetBundleRef and keeps a single instance of it
 * as a child of this object. The first request starts the load. Requests made while it runs only
 * queue their callbacks, and requests made after it finishes get the existing instance at once.
 * Each completion fires the caller's callback, then any queued ones, then an optional SendMessage
 * to a target object carrying the instance.
 */
using System;
using UnityEngine;

namespace NorleTia.AssetsManager {
	/// <summary>
	/// Используется только для подгрузки и отображения простого префаба.
	/// Если нужно решать, какой префаб подгрузить, нужно наследоваться от этой монобехи и подгружать префабы через InstantiateCustomPrefab
	/// </summary>
	public class AssetBundleRefForGO : MonoBehaviour {
		
		[AssetBundleRefAttribute("ObjectToInstantiate", typeof(GameObject))]
		public string ObjectToInstantiate;
		public string SendMessageMethodName = string.Empty;
		public GameObject SendMessageTarget;
		public bool InstantiateOnStart;

		GameObject _instance;
		bool _loadInProgress;
		Action<GameObject> _pendingOnComplete;

		public void Start()
		{
			if (InstantiateOnStart)
				InstantiatePrefab();
		}

		public void InstantiateCustomPrefab(string prefabPath)
		{
			InstantiateCustomPrefab(prefabPath, null);
		}

		public void InstantiatePrefab()
		{
			InstantiatePrefabInternal(ObjectToInstantiate, null);
		}

		private void OnAssetLoaded(GameObject goPrefab)
		{
			OnAssetLoaded(goPrefab, null);
		}

		private void SendLoadedEvent()
		{
			if (SendMessageTarget != null && SendMessageMethodName.Length > 0)
			{
				SendMessageTarget.SendMessage(SendMessageMethodName, _instance, SendMessageOptions.RequireReceiver);
			}
		}

		public void InstantiateCustomPrefab(string prefabPath, Action<GameObject> onComplete)
		{
			InstantiatePrefabInternal(prefabPath, onComplete);	
		}

		void InstantiatePrefabInternal(string prefabPath, Action<GameObject> onComplete)
		{
			if (_instance == null)
			{
				// A request that arrives while a load runs joins that load: its prefabPath is not
				// used, and it receives the instance of the prefab requested first.
				if (!_loadInProgress)
				{
					_loadInProgress = true;
					var refForGo = new AssetBundleRef<GameObject>(prefabPath);
					refForGo.LoadAsset(AssetBundleSceneManager.assetBundleManager, gameObject, prefab => OnAssetLoaded(prefab, onComplete));		
				}
				else
					_pendingOnComplete += onComplete;
			}
			else
			{
				onComplete.Fire(_instance);
				SendLoadedEvent();
			}
		}

		void OnAssetLoaded(GameObject goPrefab, Action<GameObject> onComplete)
		{
			if (goPrefab == null)
				throw new ArgumentNullException("goPrefab");

			if (_instance == null)
				_instance = gameObject.AddChild(goPrefab.transform, true, true).gameObject;

			_loadInProgress = false;
			// The queue is taken and cleared before firing, so each queued callback runs once for
			// this load.
			var pending = _pendingOnComplete;
			_pendingOnComplete = null;

			onComplete.Fire(_instance);
			pending.Fire(_instance);
			SendLoadedEvent();
		}
	}
}
