/*
 * Unity button view bound to a DVButtonInfo. Clicks are forwarded to the info's CallAction, and
 * the info's OnNewText event rewrites the label, so code can rename a button that is already
 * shown.
 */
namespace DebugView {
	using UnityEngine;
	using UnityEngine.UI;

	[RequireComponent(typeof(Button))]
	public class DVButton : DVBaseElement {
		public Text textLabel;

		private DVButtonInfo mInfo;

		public override void Init(DVBaseElementInfo info) {
			this.mInfo = info as DVButtonInfo;

			var button = GetComponent<Button>();
			button.onClick.AddListener(OnClick);

			this.textLabel.text = this.mInfo.text;
			this.textLabel.color = this.mInfo.textColor;
			this.mInfo.OnNewText += OnNewText;
		}

		protected override void Clear() {
			var button = GetComponent<Button>();
			button.onClick.RemoveListener(OnClick);

			// Unsubscribing here stops the info from calling back into a destroyed button when its
			// text changes later.
			if(this.mInfo != null) {
				this.mInfo.OnNewText -= OnNewText;
				this.mInfo = null;
			}
		}

		private void OnNewText() {
			textLabel.text = this.mInfo.text;
		}

		private void OnClick() {
			this.mInfo.CallAction();
		}
	}
}
