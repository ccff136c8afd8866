/*
 * Builds a debug menu tree from the active scene. The abstract provider hands out one root item.
 * The scene-based provider gathers every found object that implements IDebugMenuItem under a root
 * category named after the scene, sorted by caption.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object=UnityEngine.Object;

namespace NorleTia.DebugMenu {
	public abstract class DebugMenuItemsProvider : MonoBehaviour {
		public abstract IDebugMenuItem GetItem();
	}

	public class DebugMenuItemsFromCurrentScene : DebugMenuItemsProvider {
		public override IDebugMenuItem GetItem() {
			var rootMenu = new RootMenu(SceneManager.GetActiveScene().name, KeyCode.None);
			Object obj;
			// Objects on inactive GameObjects are not returned by FindObjectsOfType, so their
			// items do not appear in the menu.
			Object[] objs = FindObjectsOfType(typeof(Object));
			for (int j = 0; j < objs.Length; ++j) {
				obj = objs[j];
				var item = obj as IDebugMenuItem;
				if (item == null) {
					continue;
				}
				rootMenu.AddChild(item);
			}

			rootMenu.SortItemsByCaption();
			return rootMenu;
		}

		class RootMenu : IDebugMenuItemCategory {
			List<IDebugMenuItem> _items = new List<IDebugMenuItem>();
			public RootMenu(string name, KeyCode key) {
				caption = name;
			}

			public KeyCode? hotKey { get; private set; }
			public string caption { get; private set; }
			public Color color {
				get { return Color.white; }
			}
			public IList<IDebugMenuItem> GetChilds() {
				return _items;
			}
			public void AddChild(IDebugMenuItem item) {
				_items.Add(item);
			}

			internal void SortItemsByCaption() {
				// string.Compare is culture-sensitive and orders a null caption before any text.
				_items.Sort((x, y) => string.Compare(x.caption, y.caption));
			}
		}
	}
}
