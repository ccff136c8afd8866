/*
 * Base for scroll slots: Awake caches the required UIWidget and then calls the OnInit hook.
 */
using UnityEngine;

namespace Scroll {
	[RequireComponent(typeof(UIWidget))]
	public abstract class BaseNGUISlot : MonoBehaviour, IBaseSlot{
		private Transform _cachedTransform;
		private UIWidget _widget;

		protected Transform cachedTransform {
			get {
				if (_cachedTransform == null) {
					_cachedTransform = transform;
				}
				return _cachedTransform;
			}
		}

		protected void Awake() {
			_widget = GetComponent<UIWidget>();
			OnInit();
		}

		protected virtual void OnInit() {
			//empty
		}

		/// <summary>
		/// True when dragObject is this slot's transform or any of its descendants.
		/// </summary>
		public bool IsDraggedNow(Transform dragObject) {
			return dragObject.IsChildOf(cachedTransform);
		}

		public UIWidget widget { get{ return _widget; } }
		public abstract bool isEnabled { get; set; }
		public bool isShouldBeEnabled { get; protected set; }
	}
}
