/*
 * Base for debug-view UI components, where destroying a component always runs its Clear teardown.
 */
namespace DebugView {
	using UnityEngine;

	public abstract class DVBaseElement : MonoBehaviour {
		public abstract void Init(DVBaseElementInfo info);
		protected abstract void Clear();

		protected void OnDestroy() {
			Clear();
		}
	}
}
