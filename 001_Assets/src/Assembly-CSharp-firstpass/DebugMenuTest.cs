/*
 * Sample debug-menu category for exercising DebugMenuWindow. It has the caption "Test", is drawn
 * red and has the F1 hot key, and its children are action items that only write a trace log line
 * when pressed. Three children have their own colors and hot keys, and the rest are plain "Empty"
 * entries.
 */
namespace NorleTia.DebugMenu.Test {
	using System.Collections.Generic;
	using UnityEngine;

	public class DebugMenuTest : MonoBehaviour, IDebugMenuItemCategory {
		/// <summary>
		/// A leaf action item whose caption, color and hot key are all set through object
		/// initializers.
		/// </summary>
		private class DebugMenuItemTest : IDebugMenuItemAction {
			public KeyCode? hotKey { get; set; }

			public string caption { get; set; }

			public Color color { get; set; }

			/// <summary>
			/// Items given no color are drawn white instead of the default Color value.
			/// </summary>
			public DebugMenuItemTest() {
				color = Color.white;
			}

			/// <summary>
			/// The window calls this either on a button press or on the item's hot key, and the
			/// menu does not need to be open for the hot key.
			/// </summary>
			public void Act() {
				Log.Trace("Pressed {0}", caption);
			}
		}

		/// <summary>
		/// Builds new item objects on every call. DebugMenuWindow calls this each time it rebuilds
		/// its tree, so none of these instances outlive a rebuild. The window adds the hot key to
		/// each label, so the first entry is shown as "Test 1 Green (Q)". Q, W and E also go into
		/// the window's hot-key table. The many "Empty" entries share one caption and have no hot
		/// key.
		/// </summary>
		public IList<IDebugMenuItem> GetChilds() {
			return new List<IDebugMenuItem> {
				new DebugMenuItemTest {caption = "Test 1 Green", hotKey = KeyCode.Q, color = Color.green},
				new DebugMenuItemTest {caption = "Test 2 Yellow", hotKey = KeyCode.W, color = Color.yellow},
				new DebugMenuItemTest {caption = "Test 3 Cyan", hotKey = KeyCode.E, color = Color.cyan},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
				new DebugMenuItemTest {caption = "Empty"},
			};
		}

		/// <summary>
		/// When this category is in the provider's tree, pressing F1 makes the window open directly
		/// on it.
		/// </summary>
		public KeyCode? hotKey { get { return KeyCode.F1; } }

		public string caption { get { return "Test"; } }

		public Color color { get { return Color.red; } }
	}
}
