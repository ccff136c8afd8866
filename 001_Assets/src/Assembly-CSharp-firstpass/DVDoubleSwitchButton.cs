/*
 * Pairs two DVSwitchButton toggles, an "is active" switch and a labelled value switch, and both
 * start off. fillMenuAction pushes a menu that holds the two buttons, while isActive and value
 * read their current states.
 */
namespace DebugView {
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public class DVDoubleSwitchButton {
		private readonly Action _fillMenuAction;
		private DVSwitchButton _activateButton;
		private DVSwitchButton _valueButton;

		public DVDoubleSwitchButton(Color color, string label) {
			this._activateButton = new DVSwitchButton(color, "is active", false);
			this._valueButton = new DVSwitchButton(color, label, false);
			var fillMenuAction = new DVFillMenuAction(new List<DVBaseElementInfo>{
				this._activateButton.button, 
				this._valueButton.button
			});
			// The delegate is bound to a single DVFillMenuAction, so every call pushes the same
			// two-button list.
			_fillMenuAction = fillMenuAction.Execute;
		}

		public Action fillMenuAction { get { return _fillMenuAction; } }

		public bool isActive { get { return this._activateButton.isEnabled; } }

		public bool value { get { return this._valueButton.isEnabled; } }
	}
}
