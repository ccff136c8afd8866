/*
 * Describes one debug-view element and resolves the prefab component it needs from Resources. A
 * static dictionary, shared by every info subclass, caches one component per prefab path.
 */
namespace DebugView {
	using System.Collections.Generic;
	using UnityEngine;

	public abstract class DVBaseElementInfo {
		private static Dictionary<string, DVBaseElement> sLoadedPrefabs;

		public DVBaseElement GetPrefab() {
			if(sLoadedPrefabs == null) {
				sLoadedPrefabs = new Dictionary<string, DVBaseElement>();
			}

			DVBaseElement result;
			string prefabPath = GetResourcePrefabPath();
			if(sLoadedPrefabs.TryGetValue(prefabPath, out result)) {
				return result;
			}
			var prefabGameObject = Resources.Load<GameObject>(prefabPath);
			// A failed load is logged and returns null without caching anything, so the next call
			// tries to load again.
			if(prefabGameObject == null) {
				Debug.LogErrorFormat("[DVBaseElementInfo] can't load prefab from path: {0}", prefabPath) ;
				return null;
			}

			result = prefabGameObject.GetComponent<DVBaseElement>();
			DebugUtils.Assert(result != null, "[DVBaseElementInfo] invalid prefab: " + prefabPath);
			// Whatever GetComponent returned is stored, so later calls for this path skip
			// Resources entirely.
			sLoadedPrefabs.Add(prefabPath, result);
			return result;
		}

		protected abstract string GetResourcePrefabPath();
	}
}
