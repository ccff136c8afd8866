/*
 * A menu entry that runs a stored delegate when Act is called, with a required caption and an
 * optional color and hot key.
 */
using System;
using UnityEngine;
using JetBrains.Annotations;

namespace NorleTia.DebugMenu {
	public class DebugMenuItemAction : IDebugMenuItemAction {
		readonly Action _action;

		public DebugMenuItemAction([NotNull] string caption, [NotNull] Action action, Color? color = null, KeyCode? hotKey = null) {
			if (action == null) throw new ArgumentNullException("action");
			if (string.IsNullOrEmpty(caption)) throw new ArgumentException("Value cannot be null or empty.", "caption");
			_action = action;
			this.caption = caption;
			// Without a color argument the entry shows white; hotKey stays null when not given.
			this.color = color.HasValue ? color.Value : Color.white;
			this.hotKey = hotKey;
		}
		public KeyCode? hotKey { get; set; }
		public string caption { get; private set; }
		public Color color { get; set; }

		public void Act() {
			_action.Invoke();
		}
	}
}
