/*
 * Button info whose click callback receives the info itself, so the handler can read it or relabel
 * it through SetText.
 */
namespace DebugView {
	using System;
	using UnityEngine;

	public class DVButtonWithInfoCallbackInfo : DVButtonInfo {
		private Action<DVButtonInfo> actionWithParam;

		public DVButtonWithInfoCallbackInfo(string text, Color textColor, Action<DVButtonInfo> action)
			: base(text, textColor, null) {
			this.actionWithParam = action;
		}

		public override void CallAction() {
			this.actionWithParam.Fire(this);
		}
	}
}
