/*
 * Holds the settings and the current text of a debug input field. Appearance is fixed at
 * construction, and every write to inputText raises OnTextChanged so a bound DVInputField can
 * refresh.
 */
namespace DebugView {
	using System;
	using UnityEngine;
	using UnityEngine.UI;

	public class DVInputFieldInfo : DVBaseElementInfo {
		public readonly int fontSize;
		public readonly Color textColor;
		public readonly InputField.ContentType inputContentType;
		public readonly string placeholderText;

		public string inputText {
			get { return this.mInputText; }
			set {
				// The event fires on every assignment, even when the new value equals the old one.
				this.mInputText = value;
				OnTextChanged.Fire();
			}
		}

		private string mInputText;

		public DVInputFieldInfo(
			int fontSize, 
			Color textColor, 
			InputField.ContentType inputContentType = InputField.ContentType.Standard, 
			string placeholderText = null) {
			this.fontSize = fontSize;
			this.textColor = textColor;
			this.inputContentType = inputContentType;
			this.placeholderText = placeholderText;
			// The text starts empty rather than null.
			this.mInputText = string.Empty;
		}

		public event Action OnTextChanged;

		protected override string GetResourcePrefabPath() {
			return DVResources.DVInputFieldPath;
		}
	}
}
