/*
 * Immediate-mode (OnGUI) debug menu that wraps Provider's root item in a tree of Item nodes. It
 * draws the active category over the left part of the screen, and pressing a button runs an action
 * or enters a category. It opens on four or more touches, on the backquote key or on a category's
 * hot key. It closes via the "<<<" button, a touch on the right half of the screen or the
 * backquote key. The tree and hot-key table are rebuilt from the provider on Awake and whenever
 * the menu is enabled.
 */
namespace NorleTia
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using DebugMenu;
	using JetBrains.Annotations;
	using UnityEngine;

	public class DebugMenuWindow : MonoBehaviour
	{
		private enum MenuItemType
		{
			Category,
			Action,
		}

		/// <summary>
		/// Computed once, on first use of the class, so later resolution or orientation changes do
		/// not rescale fonts or rows. On a 1080x1920 screen it is 1080.
		/// </summary>
		private static readonly int SmallestDimension = Math.Min(Screen.height, Screen.width);

		/// <summary>
		/// Fraction of the screen width the menu covers, where 0.5 is the left half.
		/// </summary>
		public float MenuWidth = 0.5f;

		public string customSkinResource;

		private DebugMenuWindow.Item _activeMenu;

		private bool _isEnabled;

		private string _lastPath;

		private GUIStyle _navButtonStyle;

		private DebugMenuWindow.Item _rootMenuItem;

		private GUISkin _skin;

		public Action OnClose;


		public Action OnOpen;

		public DebugMenuItemsProvider Provider;

		public bool rememberLastPath;

		private Vector2 _scrollPosition;

		private readonly Dictionary<KeyCode, Action> _hotKeys = new Dictionary<KeyCode, Action>();

		/// <summary>
		/// For example, a smallest dimension of 1080 gives a font size of 54.
		/// </summary>
		private readonly int _fontSize = (int) (SmallestDimension*0.05f);

		private bool isEnabled {
			get { return _isEnabled; }
			// Enabling rebuilds the tree and hot keys, while disabling only clears the flag, and
			// the menu then stops drawing on the next OnGUI.
			set {
				_isEnabled = value;
				if(_isEnabled) {
					InitMenu();
				}
			}
		}

		private DebugMenuWindow.Item activeMenu {
			get { return _activeMenu; }
			// With rememberLastPath, the full name of each category shown is stored, and InitMenu
			// navigates back to it on the next open.
			set {
				_activeMenu = value;
				if(rememberLastPath) {
					_lastPath = value.GetFullName();
				}
			}
		}

		private static bool needUseDebugMenu {
			get {
				return true;
			}
		}

		/// <summary>
		/// Acts only when exactly one window exists. The path replaces the stored one, but if the
		/// menu is already open OpenMenu returns early and nothing navigates.
		/// </summary>
		public static bool TryOpenMenu(string path = null) {
			var dmws = FindObjectsOfType<DebugMenuWindow>();
			if(dmws.Length != 1) {
				return false; // we have no or many debug menus, open nothing
			}

			var dmw = dmws[0];
			dmw._lastPath = path;
			dmw.OpenMenu();
			return true;
		}

		public static void CloseMenu() {
			DebugMenuWindow[] dmws = FindObjectsOfType<DebugMenuWindow>();
			if(dmws.Length != 1) {
				return; // we have no or many debug menus, close nothing
			}

			DebugMenuWindow dmw = dmws[0];
			dmw.Close();
		}

		/// <summary>
		/// Depth-first, pre-order walk that yields the item and each descendant that declares a hot
		/// key.
		/// </summary>
		private static IEnumerable<Item> GetItemsWithHotKey(Item item) {
			if(item.item.hotKey.HasValue) {
				yield return item;
			}

			if(!item.subItems.IsNullOrEmpty()) {
				foreach(Item item1 in item.subItems.SelectMany(GetItemsWithHotKey)) {
					yield return item1;
				}
			}
		}

		[UsedImplicitly]
		private void Awake() {
			if(!needUseDebugMenu) {
				enabled = false;
				return;
			}

			if(Provider == null) {
				enabled = false;
				return;
			}

			if(!customSkinResource.IsNullOrEmpty()) {
				_skin = Resources.Load<GUISkin>(customSkinResource);
			}

			// A missing or unset custom skin falls back to the DebugMenuSkin resource.
			if(_skin == null) {
				_skin = Resources.Load<GUISkin>("DebugMenuSkin");
			}

			_skin.font = Font.CreateDynamicFontFromOSFont("Arial", _fontSize);
			// Integer division, so a 1080-pixel-wide screen gives scrollbars 33 pixels wide.
			int tmp = Screen.width/32;
			_skin.verticalScrollbar.fixedWidth = tmp;
			_skin.verticalScrollbarThumb.fixedWidth = tmp;
			_skin.verticalSlider.fixedWidth = tmp;
			_skin.verticalSliderThumb.fixedWidth = tmp;

			// Built here so that hot keys work before the menu is ever opened.
			InitMenu();
		}

		private void InitMenu() {
			_rootMenuItem = new Item(Provider.GetItem(), false);
			InitHotKeys();

			// FindItem compares single captions, while _lastPath usually holds a slash-joined full
			// name. When that lookup fails, FindClosestItem follows the path segment by segment,
			// and an empty path resolves to the root.
			Item item = _rootMenuItem.FindItem(_lastPath);
			if(item == null) {
				item = _rootMenuItem.FindClosestItem(_lastPath ?? string.Empty);
			}

			activeMenu = item;
		}

		private void InitHotKeys() {
			// The backquote key is reserved for Toggle. Items using it are skipped, and Toggle is
			// written last. When two items share a key, the later item in the walk wins.
			_hotKeys.Clear();
			const KeyCode toggleHotKey = KeyCode.BackQuote;
			foreach(Item item in GetItemsWithHotKey(_rootMenuItem)) {
				// Copying into a local gives each delegate its own item.
				Item item1 = item;
				if(item1.item.hotKey.HasValue) {
					if(item1.item.hotKey.Value == toggleHotKey) {
						continue;
					}
				}

				// Action items run right away, even while the menu is closed. A category stores
				// its path and enables the menu, which rebuilds and opens on that category without
				// firing OnOpen.
				Action action = delegate {
					var act = item1.item as IDebugMenuItemAction;
					if(act != null) {
						act.Act();
					} else {
						if(item1.itemType == MenuItemType.Category) {
							_lastPath = item1.GetFullName();
							isEnabled = true;
							Log.Trace("Open debug menu by hotkey.");
						}
					}
				};

				if(item1.item.hotKey != null) {
					_hotKeys[item1.item.hotKey.Value] = action;
				}
			}

			_hotKeys[toggleHotKey] = Toggle;
		}

		[UsedImplicitly]
		private void Update() {
			// Exactly four touches opens the menu. While it is open, a first touch right of the
			// screen's midpoint closes it, whatever MenuWidth is.
			if(!isEnabled && Pressed()) {
				OpenMenu();
			} else {
				if(isEnabled && PressedToClose()) {
					Close();
				}
			}
		}

		private bool Pressed() {
			return Input.touchCount == 4;
		}

		private bool PressedToClose() {
			return Input.touchCount > 0 && Input.touches[0].position.x > (Screen.width *0.5f);
		}

		private void OpenMenu() {
			Log.Trace("Open debug menu.");
			// OnOpen fires before the enabled check, so listeners run even if the menu is already
			// open.
			OnOpen.Fire();
			if(isEnabled) {
				return;
			}

			isEnabled = true;

			if(isEnabled && enabled) {
				InitMenu(); // active menu could change after OnOpen event
			}
		}

		[UsedImplicitly]
		private void OnGUI() {
			if(!needUseDebugMenu) {
				return;
			}

			// Hot keys are read from key-down events below, whether or not the menu is drawn. Four
			// or more touches also enable the menu here, without firing OnOpen.
			if(isEnabled) {
				DrawMenu(activeMenu);
			}

			Action callback;
			if(Event.current.type == EventType.KeyDown && _hotKeys.Count != 0 && _hotKeys.TryGetValue(Event.current.keyCode,
				out callback)) {
				callback.Fire();
			}

			if(Input.touchCount > 3) {
				isEnabled = true;
			}
		}

		private void DrawMenu(Item rootItem) {
			// Built lazily because GUI.skin can only be read inside OnGUI.
			if(_navButtonStyle == null) {
				_navButtonStyle = new GUIStyle(GUI.skin.button) {
					normal =
						new GUIStyleState {background = GUI.skin.button.normal.background, textColor = Color.white},
					fontStyle = FontStyle.Bold,
					fontSize = _fontSize,
					alignment = TextAnchor.MiddleCenter
				};
			}

			string menuLabel = rootItem.name;
			float labelHeight = SmallestDimension*0.06f;
			// The box spans the menu width at full height, and the close button is a square 6% of
			// the smallest dimension placed just right of it.
			var rect = new Rect(0, 0, Screen.width*MenuWidth, Screen.height);
			GUI.skin = _skin;
			GUI.Box(rect, menuLabel);
			var labelRect = new Rect(Screen.width*MenuWidth, 0, labelHeight, labelHeight);
			GUILayout.BeginArea(labelRect);
			if(GUILayout.Button("<<<")) {
				Close();
			}

			GUILayout.EndArea();
			DrawSubMenu(rootItem);
		}

		private void Toggle() {
			if(isEnabled) {
				Close();
			} else {
				OpenMenu();
			}
		}

		/// <summary>
		/// Fires OnClose even when the menu was already closed, as it can be when CloseMenu is
		/// called.
		/// </summary>
		private void Close() {
			isEnabled = false;
			OnClose.Fire();
			Log.Trace("Close debug menu.");
		}

		private void ProcessPress(Item menuItem) {
			// Closing comes first, so an action that reopens the menu leaves it open.
			if(menuItem.hideOnSelect) {
				Close();
			}

			switch(menuItem.itemType) {
				case MenuItemType.Category: {
					activeMenu = menuItem;
					break;
				}
				case MenuItemType.Action: {
					menuItem.Act();
					break;
				}
			}
		}

		/// <summary>
		/// A blank row of item height sits under the box title. Inside the scroll view come a back
		/// row (except at the root) and then one row per child. Each row is a button 80% of the
		/// menu width and a 10% label column that shows "&gt;&gt;" for categories. On a 1920-wide
		/// screen with MenuWidth 0.5, that is 768 and 96 pixels.
		/// </summary>
		private void DrawSubMenu(Item rootItem) {
			float smallItemHeight = SmallestDimension*0.14f;
			float itemWidth = Screen.width*MenuWidth*0.8f;
			float labelWidth = Screen.width*MenuWidth*0.1f;
			GUILayout.BeginHorizontal();
			GUILayout.Label(string.Empty, GUILayout.MinHeight(smallItemHeight));
			GUILayout.EndHorizontal();
			_scrollPosition = GUILayout.BeginScrollView(_scrollPosition, GUILayout.MinWidth(Screen.width*MenuWidth),
				GUILayout.MinHeight(Screen.height - smallItemHeight - 0.05f));
			if(rootItem != _rootMenuItem) {
				GUILayout.BeginHorizontal();
				if(GUILayout.Button("<< BACK <<", _navButtonStyle,
					GUILayout.MinHeight(smallItemHeight),
					GUILayout.MinWidth(itemWidth))) {
					activeMenu = rootItem.parent;
				}

				GUILayout.Label("<<<", GUILayout.MinHeight(smallItemHeight), GUILayout.MinWidth(labelWidth));
				GUILayout.EndHorizontal();
			}

			if(!rootItem.subItems.IsNullOrEmpty()) {
				foreach(Item item in rootItem.subItems) {
					GUILayout.BeginHorizontal();
					string name = item.name;
					if(item.item.hotKey.HasValue) {
						string baseName = name;
						// KeyCode is converted to its enum name, which gives "Caption (Q)".
						name = string.Concat(baseName, " (", item.item.hotKey.Value, ")");
					}

					Color previousColor = GUI.backgroundColor;
					GUI.backgroundColor = item.color;
					if(GUILayout.Button(name,
						GUILayout.MinHeight(smallItemHeight),
						GUILayout.MinWidth(itemWidth))) {
						ProcessPress(item);
					}

					// Restored after each button, so only that button is tinted.
					GUI.backgroundColor = previousColor;
					string marker = string.Empty;
					switch (item.itemType) {
						case MenuItemType.Category:
							marker = ">>";
							break;
						default:
							break;
					}

					GUILayout.Label(marker,
						GUILayout.MinHeight(smallItemHeight),
						GUILayout.MinWidth(labelWidth));
					GUILayout.EndHorizontal();
				}
			}

			GUILayout.EndScrollView();
		}

		/// <summary>
		/// Wraps an IDebugMenuItem and builds its whole subtree in the constructor by calling
		/// GetChilds on categories. Each child's parent is set only after the child is built.
		/// </summary>
		private class Item
		{
			private string _fullName;

			public Item(IDebugMenuItem dbgItem, bool hideOnSelect) {
				color = dbgItem.color;
				item = dbgItem;
				this.hideOnSelect = hideOnSelect;
				IDebugMenuItemCategory category = dbgItem as IDebugMenuItemCategory;
				if(category != null) {
					IList<IDebugMenuItem> childs = category.GetChilds();
					if(childs != null) {
						childs.ForEach(AddItem);
					}
				}
			}

			/// <summary>
			/// A null item counts as a category. An item that is neither category nor action counts
			/// as an action, but Act does nothing for it.
			/// </summary>
			public MenuItemType itemType {
				get {
					if(item == null) {
						return MenuItemType.Category;
					}

					return item is IDebugMenuItemCategory ? MenuItemType.Category : MenuItemType.Action;
				}
			}

			public string name { get { return item.caption; } }

			public IDebugMenuItem item { get; private set; }

			public bool hideOnSelect { get; private set; }

			public Item parent { get; private set; }

			public List<Item> subItems { get; set; }

			public Color color { get; set; }

			/// <summary>
			/// The root returns its caption alone, so a root "Debug" with a child "Test" gives
			/// "Debug/Test". The result is cached on first call, and later caption changes are not
			/// reflected.
			/// </summary>
			public string GetFullName() {
				if(parent != null) {
					if(_fullName == null) {
						_fullName = parent.GetFullName() + "/" + name;
					}

					return _fullName;
				}
				return name;
			}

			/// <summary>
			/// Example with path "Debug/Tools/Missing": the root matches "Debug" and passes
			/// "Tools/Missing" down. A child that does not match returns its parent, the caller,
			/// and is filtered out. "Tools" matches, but none of its children match "Missing", so
			/// "Tools" is returned.
			/// </summary>
			public Item FindClosestItem(string path) {
				int first = path.IndexOf("/", StringComparison.Ordinal);
				string child = first >= 0 ? path.Substring(0, first) : path;
				if(child != name) {
					return parent ?? this;
				}

				if(subItems.IsNullOrEmpty()) {
					return this;
				}

				string tail = first >= 0 ? path.Substring(first + 1, path.Length - child.Length - 1) : string.Empty;
				Item result = subItems.Select(subItem => subItem.FindClosestItem(tail)).
					FirstOrDefault(found => found != this);

				return result ?? this;
			}

			/// <summary>
			/// Depth-first search by single caption, where the first match in pre-order wins, so
			/// duplicate captions resolve to the earliest one.
			/// </summary>
			public Item FindItem(string itemName) {
				if(itemName.IsNullOrEmpty()) {
					return null;
				}

				if(name == itemName) {
					return this;
				}

				if(subItems == null) {
					return null;
				}

				foreach(Item item in subItems) {
					Item found = item.FindItem(itemName);
					if(found != null)
						return found;
				}

				return null;
			}

			internal void Act() {
				var act = item as IDebugMenuItemAction;
				if(act != null) {
					act.Act();
				}
			}

			/// <summary>
			/// The list is created only on the first child, so leaves keep subItems null, and
			/// callers check it with IsNullOrEmpty.
			/// </summary>
			private void AddItem(IDebugMenuItem dmItem) {
				if(subItems == null) {
					subItems = new List<Item>();
				}

				var temp = new Item(dmItem, false);
				subItems.Add(temp);
				temp.parent = this;
			}
		}
	}
}
