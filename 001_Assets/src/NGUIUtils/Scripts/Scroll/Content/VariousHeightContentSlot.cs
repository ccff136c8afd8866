/*
 * Resizes the widget to the content's reported height and lets the content free its view when
 * popped.
 */
using UnityEngine;

namespace Scroll.Content {
	public class VariousHeightContentSlot : BaseContentSlot {
		public override void SetContent(BaseContent c) {
			base.SetContent(c);
			var vhc = c as VariousHeightContent;
			if (vhc != null) {
				int height = vhc.GetHeight();
				// A mismatch with the height set when the slot was created is corrected but logged
				// as an error.
				if (widget.height != height) {
					widget.height = height;
					Debug.LogError("[ClanScrollContentSlot] different widget height: " + vhc.GetHeight(), this);
				}
			} else {
				Debug.LogError("[ClanScrollContentSlot] wrong content type: " + content);
			}
		}

		public override BaseContent PopContent() {
			var cachedContent = base.PopContent();
			var vhc = cachedContent as VariousHeightContent;
			if (vhc != null) {
				vhc.ReleaseView();
			}
			return cachedContent;
		}
	}
}
