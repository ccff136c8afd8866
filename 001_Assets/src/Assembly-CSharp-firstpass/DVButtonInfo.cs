/*
 * Data behind a debug button: its text, its color and an action run on click. SetText stores new
 * text and raises OnNewText so any bound DVButton relabels itself.
 */
namespace DebugView {
	using System;
	using UnityEngine;

	public class DVButtonInfo : DVBaseElementInfo {
		public string		text;
		public readonly Color	textColor;
		private readonly Action action;

		public DVButtonInfo(string text, Color textColor, Action action) {
			this.text = text;
			this.textColor = textColor;
			this.action = action;
		}

		public event Action OnNewText;

		public void SetText(string value) {
			this.text = value;
			OnNewText.Fire();
		}

		public virtual void CallAction() {
			action.Fire();
		}

		public override string ToString() {
			return this.text;
		}

		/// <summary>
		/// This class and its subclasses all spawn the prefab at DVResources.DVButtonPath.
		/// </summary>
		protected override string GetResourcePrefabPath() {
			return DVResources.DVButtonPath;
		}
	}
}
