/*
 * Holds at most one content view under _contentParent and shows or hides the slot by toggling that
 * object.
 */
using UnityEngine;

namespace Scroll.Content {
	public class BaseContentSlot : BaseNGUISlot {
		[SerializeField] protected Transform _contentParent;

		private GameObject _parentGO;
		private BaseContent _content;

		public override bool isEnabled { 
			get { return _parentGO.activeSelf; }
			set { _parentGO.SetActive(value); }
		}

		public BaseContent content { get { return _content; } }

		public virtual void SetContent(BaseContent content) {
			// Passing false keeps the content's local layout under the new parent.
			content.transform.SetParent(_contentParent, false);
			_content = content;
		}

		/// <summary>
		/// Hands the view back and leaves the slot empty; returns null when it holds none.
		/// </summary>
		public virtual BaseContent PopContent() {
			var copyContent = _content;
			_content = null;
			return copyContent;
		}

		public void SetShouldBeEnabled() {
			isShouldBeEnabled = true;
		}

		public void ResetShouldBeEnabled() {
			isShouldBeEnabled = false;
		}

		protected override void OnInit() {
			base.OnInit();
			_parentGO = _contentParent.gameObject;
			_parentGO.SetActive(false);
		}
	}
}
