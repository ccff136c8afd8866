/*
 * Extension methods on Component: one returns an existing component of a type on the same
 * GameObject or adds one, the other searches the ancestors.
 */
namespace UnityEngine
{
	public static class ComponentExtension
	{
		public static T GetOrAddComponent<T>(this Component comp) where T : Component {
			var item = comp.GetComponent<T>();
			if (item != null)
				return item;
			return comp.gameObject.AddComponent<T>();
		}

		/// <summary>
		/// The search starts at the parent, so a component on the object itself is not found; it
		/// returns null when no ancestor has one.
		/// </summary>
		public static T GetComponentInParents<T>(this Component comp) where T : Component {
			var parent = comp.transform.parent;
            T item = null;
			for (; parent != null; parent = parent.parent) {
				item = parent.GetComponent<T>();
                if (item != null)
                    break;
			}
            return item;
		}
	}
}
