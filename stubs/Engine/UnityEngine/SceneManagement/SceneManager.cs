// Stand-in for Unity's SceneManager (engine not available here). A scene holds no content of its own: loading one
// clears the objects of the scenes it replaces and raises sceneLoaded, where host/ and tests create that scene's components.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public struct Scene : IEquatable<Scene>
	{
		internal int handle;

		internal Scene(int handle) { this.handle = handle; }

		public string name { get { return SceneManager.Find(handle)?.name; } }
		/// <summary>
		/// Gives -1 for every scene in this stub, unlike Unity, which returns the scene's index in
		/// the build settings.
		/// </summary>
		public int buildIndex { get { return -1; } }
		public bool isLoaded { get { return SceneManager.Find(handle) != null; } }
		public bool IsValid() { return handle != 0; }
		public int rootCount { get { return GetRootGameObjects().Length; } }

		public GameObject[] GetRootGameObjects()
		{
			int h = handle;
			return EngineLoop.gameObjects.Where(go => !go._destroyed && go.transform.parent == null && go._scene.handle == h).ToArray();
		}

		public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
		public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
		public bool Equals(Scene other) { return handle == other.handle; }
		public override bool Equals(object other) { return other is Scene s && Equals(s); }
		public override int GetHashCode() { return handle; }
	}

	public static class SceneManager
	{
		internal sealed class Loaded
		{
			public int handle;
			public string name;
		}

		sealed class Pending
		{
			public string name;
			public LoadSceneMode mode;
			public AsyncOperation operation;
		}

		static readonly List<Loaded> s_loaded = new List<Loaded>();
		static readonly List<Pending> s_pending = new List<Pending>();
		static int s_nextHandle;
		static int s_active;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;
		public static event UnityAction<Scene, Scene> activeSceneChanged;

		public static int sceneCount { get { return s_loaded.Count; } }

		internal static Loaded Find(int handle) { return s_loaded.FirstOrDefault(s => s.handle == handle); }

		internal static void Reset()
		{
			s_loaded.Clear();
			s_pending.Clear();
			s_loaded.Add(new Loaded { handle = ++s_nextHandle, name = "" });
			s_active = s_nextHandle;
		}

		public static Scene GetActiveScene() { return new Scene(s_active); }
		public static Scene GetSceneAt(int index) { return new Scene(s_loaded[index].handle); }

		public static Scene GetSceneByName(string name)
		{
			Loaded s = s_loaded.FirstOrDefault(l => l.name == name);
			return new Scene(s?.handle ?? 0);
		}

		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded) return false;
			Scene old = GetActiveScene();
			s_active = scene.handle;
			if (old != scene) activeSceneChanged?.Invoke(old, scene);
			return true;
		}

		public static void MoveGameObjectToScene(GameObject go, Scene scene) { go.transform.root.gameObject._scene = scene; }

		/// <summary>Loads at the start of the next frame, as Unity does.</summary>
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName, mode); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

		/// <summary>
		/// Any name is queued and later loaded here, and progress is 0.9 at once; Unity rejects a
		/// scene that is not in the build settings, and its progress rises as loading proceeds.
		/// </summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var op = new AsyncOperation { progress = 0.9f };
			s_pending.Add(new Pending { name = sceneName, mode = mode, operation = op });
			return op;
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }

		/// <summary>
		/// Unloads at once and returns an already completed operation in this stub, whether or not
		/// the scene was loaded; Unity spreads the unload over later frames.
		/// </summary>
		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			var op = new AsyncOperation();
			if (scene.isLoaded) Unload(scene);
			op.Complete();
			return op;
		}

		static void Unload(Scene scene)
		{
			foreach (GameObject root in scene.GetRootGameObjects())
				if (!root._dontDestroyOnLoad) root.DestroyNow();
			s_loaded.RemoveAll(s => s.handle == scene.handle);
			sceneUnloaded?.Invoke(scene);
		}

		internal static void LoadPending()
		{
			foreach (Pending p in s_pending.ToArray())
			{
				if (!p.operation.allowSceneActivation) continue;
				s_pending.Remove(p);
				Scene old = GetActiveScene();
				if (p.mode == LoadSceneMode.Single)
					foreach (Loaded l in s_loaded.ToArray()) Unload(new Scene(l.handle));
				var scene = new Scene(++s_nextHandle);
				s_loaded.Add(new Loaded { handle = scene.handle, name = p.name });
				if (p.mode == LoadSceneMode.Single)
				{
					s_active = scene.handle;
					Time.OnLevelLoaded();
					activeSceneChanged?.Invoke(old, scene);
				}
				sceneLoaded?.Invoke(scene, p.mode);
				p.operation.Complete();
			}
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
