/*
 * Unity input field view kept in two-way sync with a DVInputFieldInfo. User edits are written into
 * the info's inputText, and changes to inputText made from code are pushed back into the field.
 * Font size, color and content type come from the info once, in Init.
 */
namespace DebugView {
	using UnityEngine;
	using UnityEngine.UI;

	public class DVInputField : DVBaseElement {
		public Text text;
		public Text placeholderText;
		public InputField inputField;

		private DVInputFieldInfo mInfo;

		public override void Init(DVBaseElementInfo info) {
			this.mInfo = info as DVInputFieldInfo;

			this.text.fontSize = this.placeholderText.fontSize = this.mInfo.fontSize;
			this.text.color = this.mInfo.textColor;
			// When the placeholder or the input text is empty, the prefab's own values stay in
			// place.
			if(!string.IsNullOrEmpty(this.mInfo.placeholderText)) {
				this.placeholderText.text = this.mInfo.placeholderText;
			}
			if(!string.IsNullOrEmpty(this.mInfo.inputText)) {
				this.inputField.text = this.mInfo.inputText;
			}

			this.inputField.contentType = this.mInfo.inputContentType;
			this.inputField.onValueChanged.AddListener(OnValueChanged);

			this.mInfo.OnTextChanged += OnTextChanged;
		}

		protected override void Clear() {
			this.mInfo.OnTextChanged -= OnTextChanged;
			this.mInfo = null;
			this.inputField.onValueChanged.RemoveListener(OnValueChanged);
		}

		private void OnValueChanged(string value) {
			this.mInfo.inputText = value;
		}

		private void OnTextChanged() {
			// A change that came from the field itself already matches, so skipping equal text
			// ends the round trip of field, info and event.
			if(inputField.text != this.mInfo.inputText) {
				inputField.text = this.mInfo.inputText;
			}
		}
	}
}
