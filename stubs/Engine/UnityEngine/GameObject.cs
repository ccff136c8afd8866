// Stand-in for Unity's GameObject (engine not available here): components, children, activation, tags.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		readonly Transform _transform;
		bool _activeSelf = true;
		internal bool _dontDestroyOnLoad;
		internal Scene _scene;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }

		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, bool active)
		{
			this.name = name;
			_transform = new Transform();
			_transform._gameObject = this;
			components.Add(_transform);
			_scene = SceneManager.GetActiveScene();
			EngineLoop.gameObjects.Add(this);
			_activeSelf = active;
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted as a tag, and CompareTag is a plain string comparison, with no
		/// check of any kind; Unity rejects a tag that is not defined in the tag manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Scene scene { get { return transform.root.gameObject._scene; } }
		public bool activeSelf { get { return _activeSelf; } }

		public bool activeInHierarchy
		{
			get { return _activeSelf && !_destroyed && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		// --- activation ------------------------------------------------------------------------------

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			if (was != activeInHierarchy) OnHierarchyActiveChanged(!was);
		}

		internal void SetActiveSilently(bool value) { _activeSelf = value; }

		internal void ActivateCloned(bool value)
		{
			_activeSelf = value;
			if (activeInHierarchy) OnHierarchyActiveChanged(true);
		}

		internal void OnHierarchyActiveChanged(bool active)
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb) mb.OnHierarchyActiveChanged(active);
			foreach (Transform child in _transform.children.ToArray())
				if (child.gameObject._activeSelf) child.gameObject.OnHierarchyActiveChanged(active);
		}

		// --- components ------------------------------------------------------------------------------

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes<RequireComponent>(true))
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			// Neither [DisallowMultipleComponent] nor a second Transform is refused here, so the
			// component is always added; Unity refuses both and returns null.
			var c = (Component)Activator.CreateInstance(componentType, true);
			AttachComponent(c, true);
			if (c is MonoBehaviour mb && activeInHierarchy) mb.OnHierarchyActiveChanged(true);
			return c;
		}

		internal Component AttachComponent(Component c, bool enabled)
		{
			c._gameObject = this;
			if (c is Behaviour b) b.SetEnabledSilently(enabled);
			components.Add(c);
			if (c is MonoBehaviour mb) EngineLoop.behaviours.Add(mb);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c._destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			return components.FirstOrDefault(c => !c._destroyed && (c.GetType().Name == type || c.GetType().FullName == type));
		}

		public T[] GetComponents<T>() { return components.Where(c => !c._destroyed).OfType<T>().ToArray(); }
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
		public Component[] GetComponents(Type type) { return components.Where(c => !c._destroyed && type.IsInstanceOfType(c)).ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			return GetComponentsInChildren(type, includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
		{
			result.Clear();
			result.AddRange(GetComponentsInChildren<T>(includeInactive));
		}

		public void GetComponentsInChildren<T>(List<T> result) { GetComponentsInChildren(false, result); }
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var found = new List<Component>();
			CollectInChildren(type, includeInactive, found);
			return found.ToArray();
		}

		void CollectInChildren(Type type, bool includeInactive, List<Component> found)
		{
			if (_destroyed || !includeInactive && !activeInHierarchy) return;
			found.AddRange(GetComponents(type));
			foreach (Transform child in _transform.children)
				child.gameObject.CollectInChildren(type, includeInactive, found);
		}

		public T GetComponentInParent<T>() { return GetComponentsInParent<T>(false).FirstOrDefault(); }
		public Component GetComponentInParent(Type type) { return GetComponentsInParent(type, false).FirstOrDefault(); }
		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
		public T[] GetComponentsInParent<T>(bool includeInactive) { return GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray(); }

		public Component[] GetComponentsInParent(Type type, bool includeInactive)
		{
			var found = new List<Component>();
			for (Transform t = _transform; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy) found.AddRange(t.gameObject.GetComponents(type));
			return found.ToArray();
		}

		// --- messages --------------------------------------------------------------------------------

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb && !mb._destroyed) received |= mb.CallByName(methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			// The options argument is only passed down the tree and never checked, so nothing is
			// logged when no object receives the message; with RequireReceiver, Unity logs an
			// error in that case.
			SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
			foreach (Transform child in _transform.children.ToArray())
				if (child.gameObject.activeInHierarchy) child.gameObject.BroadcastMessage(methodName, parameter, options);
		}

		// --- search ----------------------------------------------------------------------------------

		/// <summary>An active object by name, or by a path from a root ("a/b/c").</summary>
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.Trim('/').Split(new[] { '/' }, 2);
				foreach (GameObject root in EngineLoop.gameObjects.ToArray())
				{
					if (root._destroyed || root.transform.parent != null || root.name != parts[0]) continue;
					Transform t = parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return EngineLoop.gameObjects.FirstOrDefault(go => !go._destroyed && go.name == name && go.activeInHierarchy);
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// An undefined tag gives an empty array in this stub, unlike Unity, which throws for a
			// tag that is not defined.
			return EngineLoop.gameObjects.Where(go => !go._destroyed && go.activeInHierarchy && go.tag == tag).ToArray();
		}

		internal override void DestroyNow()
		{
			if (_destroyed) return;
			if (activeInHierarchy) OnHierarchyActiveChanged(false);
			DestroyTree();
			_transform.SetParentInternal(null);
		}

		void DestroyTree()
		{
			foreach (Transform child in _transform.children.ToArray()) child.gameObject.DestroyTree();
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb) mb.SendDestroyed();
			foreach (Component c in components) c._destroyed = true;
			_destroyed = true;
			EngineLoop.gameObjects.Remove(this);
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}
}
