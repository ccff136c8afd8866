/*
 * A debug-menu button that adds one element to the game view through DVMainCanvas or removes it,
 * and keeps its label in step with whether the element is currently added.
 */
namespace DebugView {
	using UnityEngine;

	public class DVAddInGameElementButInfo : DVButtonInfo {
		private readonly DVBaseElementInfo mInfo;
		private string		mElementName;
		private bool		mElementIsAdded;

		public DVAddInGameElementButInfo(DVBaseElementInfo info, string elementName, Color textColor)
			: base(string.Empty, textColor, null) {
			this.mInfo = info;
			this.mElementName = elementName;

			UpdateButtonText();
		}

		public override void CallAction() {
			if(this.mElementIsAdded) {
				DVMainCanvas.instance.RemoveInGameElement(this.mInfo);
			} else {
				DVMainCanvas.instance.AddInGameElement(this.mInfo);
			}

			// The flag flips only after the canvas call, so the label that UpdateButtonText writes
			// always names what the next click will do.
			this.mElementIsAdded = !this.mElementIsAdded;
			UpdateButtonText();
		}

		private void UpdateButtonText() {
			string newText = this.mElementName;
			if(this.mElementIsAdded) {
				newText += ": remove from game view";
			} else {
				newText += ": add to game view";
			}
			SetText(newText);
		}
	}
}
