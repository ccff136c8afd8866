/*
 * Lazily creates one named GameObject that survives scene loads, and returns components on it,
 * adding a component when none of that type is present.
 */
using UnityEngine;

namespace NorleTia
{
    internal static class PersistentGameObject
	{
		private static class Holder
		{
			private static GameObject _gameObject = null;

			private const string name = "[PersistentGameObject]";

			public static GameObject instance {
				get {
					// In the editor outside play mode, access throws InvalidOperationException
					// instead of creating an object.
					if (Application.isEditor && !Application.isPlaying)
						throw new System.InvalidOperationException("Available only in play mode.");

					// Unity's == null also reports a destroyed object as null, so a destroyed
					// holder object is created again.
					if (_gameObject == null) {
						_gameObject = new GameObject(name);
						Object.DontDestroyOnLoad(_gameObject);
					}

					return _gameObject;
				}
			}
		}

		public static GameObject instance {
			get { return Holder.instance; }
		}

		public static TComponent GetOrAddComponent<TComponent>() where TComponent: Component {
			TComponent component = null;

			component = instance.GetComponent<TComponent>();
			if (component == null)
				component = instance.AddComponent<TComponent>();

			return component;
		}
	}
}
