/*
 * Static helpers for NGUI: swapping sprites without losing scale, scrolling a UIScrollView to a
 * child or to a normalized position, pulling url tags out of text, and pushing widget groups back
 * inside a panel or the screen. Every scroll helper ends in ScrollPanel, which drops the locked
 * axes and then either moves the view at once or starts a SpringPanel. A second class fills grids
 * and tables with prefab copies and recycles slots in scroll grids. ScreenBoundsWidget sizes one
 * widget to the screen's aspect within set limits.
 */
namespace Utils.Ngui
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using System.Linq;

	public static class NGUIUtils
	{
		/// <summary>
		/// Puts the transform scale held before MakePixelPerfect back afterwards, so only the
		/// widget's dimensions follow the new sprite.
		/// </summary>
		public static void SetSprite(this UISprite sprite, string spriteName)
		{
			Vector3 oldLocalScale = sprite.cachedTransform.localScale;
			sprite.spriteName = spriteName;
			sprite.MakePixelPerfect();
			sprite.cachedTransform.localScale = oldLocalScale;
		}

		/// <summary>
		/// With desiredBoundsWidget, ConstrainRect gives the shift that places the child's bounds
		/// inside that widget's bounds. The scroll view's bounds are moved by that shift and the
		/// panel's constrain offset is added, so the content is not dragged past the clip edges.
		/// Without it, the panel's constrain offset for the child alone is used.
		/// </summary>
		public static void ScrollToChild(UIScrollView sv, Transform child, UIWidget desiredBoundsWidget = null, float springStrength = 11f, bool instant = false, SpringPanel.OnFinished onComplete = null)
		{
			Transform parentTransform = sv.transform;
			Bounds childBounds = NGUIMath.CalculateRelativeWidgetBounds(parentTransform, child);
			Vector3 constrainOffset;
			if (desiredBoundsWidget != null)
			{
				Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(parentTransform, desiredBoundsWidget.transform);
				Vector3 mulVector = NGUIMath.ConstrainRect((Vector2)childBounds.min, (Vector2)childBounds.max, (Vector2)bounds.min, (Vector2)bounds.max);
				Bounds scrollPanelBounds = sv.bounds;
				scrollPanelBounds.center = scrollPanelBounds.center + mulVector;
				Vector3 svAdditionalOffset = sv.panel.CalculateConstrainOffset((Vector2)scrollPanelBounds.min, (Vector2)scrollPanelBounds.max);
				constrainOffset = mulVector + svAdditionalOffset;
			} else {
				Vector3 svAdditionalOffset = sv.panel.CalculateConstrainOffset((Vector2)childBounds.min, (Vector2)childBounds.max);
				constrainOffset = svAdditionalOffset;
			}

			ScrollPanel(sv, constrainOffset, springStrength, instant, onComplete);
		}

		public static bool ScrollToBegining(UIScrollView sv) {
			return ScrollToNormalizedPosition(sv, 0);
		}

		public static bool ScrollToEnd(UIScrollView sv) {
			return ScrollToNormalizedPosition(sv, 1);
		}

		/// <summary>
		/// SetDragAmount is used only to find the target: the view is moved straight back and then
		/// springs over the same distance, so the move animates. Returns false when the jump was
		/// under about 0.03 units, meaning there is nowhere to scroll.
		/// </summary>
		public static bool ScrollToNormalizedPosition(UIScrollView sv, float value) {
			value = Mathf.Clamp01(value);
			Vector3 oldPos = sv.transform.localPosition;
			sv.SetDragAmount(value, value, false);
			Vector3 newPos = sv.transform.localPosition;
			Vector3 offset = (newPos - oldPos);
			var canScroll = offset.sqrMagnitude > 0.001f;
			if (canScroll) {
				sv.MoveRelative(-offset);
				ScrollPanel(sv, offset, 11f);
			}
			return canScroll;
		}

		public static void ScrollPanel(UIScrollView sv, Vector3 offset, float springStrength = 11f, bool instant = false, SpringPanel.OnFinished onComplete = null)
		{
			// An axis the view cannot move along is dropped, e.g. (30, 40, 5) on a horizontal-only
			// view becomes (30, 0, 0).
			offset.z = 0f;
			if (!sv.canMoveHorizontally)
			{
				offset.x = 0f;
			}
			if (!sv.canMoveVertically)
			{
				offset.y = 0f;
			}

			// Offsets under about 0.32 units (squared length below 0.1) count as arrived: nothing
			// moves, but onComplete still runs at once.
			if (offset.sqrMagnitude < 0.1f)
			{
				if (onComplete != null)
				{
					onComplete();
				}
			}
			else
			{
				if (instant)
				{
					sv.MoveRelative(offset);
					if (onComplete != null)
					{
						onComplete();
					}
				}
				else
				{
					// onFinished is assigned, not added to, and only when a callback is given.
					SpringPanel springPanel = SpringPanel.Begin(sv.gameObject, sv.transform.localPosition + offset, springStrength);
					if (onComplete != null)
					{
						springPanel.onFinished = onComplete;
					}
				}
			}
		}

		/// <summary>
		/// Lazily yields the text between each "[url=" and the next "]", e.g. "[url=x]a[/url]
		/// [url=y]b[/url]" gives "x" then "y". Scanning stops once a "]" or closing "[/url]" is
		/// missing, but a url whose "]" was found is still yielded.
		/// </summary>
		public static IEnumerable<string> ExtractLinks(string text)
		{
			int start = 0;
			while (start < text.Length)
			{
				int begIndex = text.IndexOf("[url=", start);
				if (begIndex < 0)
				{
					break;
				}
				begIndex += "[url=".Length;
				int endIndex = text.IndexOf("]", begIndex);
				if (endIndex < 0)
				{
					break;
				}
				string url = text.Substring(begIndex, endIndex - begIndex);

				yield return url;

				start = endIndex + "]".Length;
				endIndex = text.IndexOf("[/url]", start);
				if (endIndex < 0)
				{
					break;
				}
				start = endIndex + "[/url]".Length;
			}
		}

		/// <summary>
		/// Moves the container by the panel's constrain offset and returns that shift.
		/// Bounds.Expand grows the size by margin, so each side gains margin/2.
		/// </summary>
		public static Vector2 FitOnPanel(UIPanel panel, Transform widgetsContainer, float margin = 0f)
		{
			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(panel.cachedTransform, widgetsContainer, true, true);
			if (margin > 0f)
			{
				bounds.Expand(margin);
			}
			Vector3 offset = panel.CalculateConstrainOffset((Vector2)bounds.min, (Vector2)bounds.max);
			widgetsContainer.localPosition += offset;
			return (Vector2)offset;
		}

		public static Vector2 FitOnScreen(Transform widgetsContainer, float margin = 0f)
		{
			Camera cam = NGUITools.FindCameraForLayer(widgetsContainer.gameObject.layer);
			return FitOnScreen(cam, widgetsContainer, margin);
		}

		/// <summary>
		/// Compares the container's active widgets with the screen corners, both in the container's
		/// local space. The low edge is checked first, so a group wider than the screen aligns left
		/// or bottom. E.g. x from -50 to 150 on a screen from 0 to 800 gives delta.x = 50.
		/// </summary>
		public static Vector2 FitOnScreen(Camera cam, Transform widgetsContainer, float margin = 0f)
		{
			Transform parentTransform = widgetsContainer;
			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(parentTransform, parentTransform, false, true);
			bounds.Expand(margin);

			Bounds screenBounds = new Bounds();
			screenBounds.SetMinMax(parentTransform.worldToLocalMatrix.MultiplyPoint3x4(cam.ScreenToWorldPoint(Vector3.zero)),
			                       parentTransform.worldToLocalMatrix.MultiplyPoint3x4(cam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f))));

			Vector2 delta = Vector2.zero;
			if (bounds.min.x < screenBounds.min.x)
			{
				delta.x = screenBounds.min.x - bounds.min.x;
			}
			else if (bounds.max.x > screenBounds.max.x)
			{
				delta.x = screenBounds.max.x - bounds.max.x;
			}
			if (bounds.min.y < screenBounds.min.y)
			{
				delta.y = screenBounds.min.y - bounds.min.y;
			}
			else if (bounds.max.y > screenBounds.max.y)
			{
				delta.y = screenBounds.max.y - bounds.max.y;
			}

			if (delta.sqrMagnitude > 0f)
			{
				parentTransform.localPosition +=  new Vector3(delta.x, delta.y, 0f);
			}
			return delta;
		}
	}

	public static class NGUIUtilsALNOMEXDependent
	{
		//ui table
		public static void AddChildren<TComponent>(this UITable table, TComponent prefab, List<TComponent> children, int count) where TComponent : Component
		{
			AddChildrenToTransform(table.transform, prefab, children, count);
			table.repositionNow = true;
		}
		//ui grid
		public static void AddChildren<TComponent>(this UIGrid grid, TComponent prefab, List<TComponent> children, int count) where TComponent : Component
		{
			AddChildrenToTransform(grid.transform, prefab, children, count);
			grid.Reposition();
		}

		public static List<TComponent> AddChildren<TComponent>(this UIGrid grid, TComponent prefab, int count) where TComponent : Component
		{
			List<TComponent> children = new List<TComponent>(count);
			AddChildren<TComponent>(grid, prefab, children, count);
			return children;				
		}

		public static List<TComponent> AddChildren<TComponent>(this UITable table, TComponent prefab, int count) where TComponent : Component
		{
			List<TComponent> children = new List<TComponent>(count);
			AddChildren<TComponent>(table, prefab, children, count);
			return children;
		}

		//UISprite
		public static void SetSprite(this UISprite sprite, string spriteName, float targetWidth)
		{
			sprite.spriteName = spriteName;
			sprite.MakePixelPerfect();
			sprite.cachedTransform.SetScaleXY(targetWidth / sprite.localSize.x);
		}

		/// <summary>
		/// Appends to children without clearing it. Layers are rewritten recursively only when the
		/// parent's layer differs from the prefab's.
		/// </summary>
		public static void AddChildrenToTransform<TComponent>(Transform trans, TComponent prefab, List<TComponent> children, int count) where TComponent : Component
		{
			bool changeLayer = trans.gameObject.layer != prefab.gameObject.layer;
			for (int i = 0; i < count; i++)
			{
				TComponent child = GameObjectUtils.AddChildSimple(trans, prefab, setLayerRecursive : changeLayer);
				children.Add(child);
			}
		}

		//Collider
		public static bool IsMouseOver(Collider c)
		{
			return c.bounds.ToRect2D().Contains(UICamera.lastWorldPosition);
		}



		/// <summary>
		/// Slots only ever grow. E.g. with 3 slots and 5 items, 2 slots are added and initialised
		/// at indices 3 and 4, then indices 0 to 4 are filled and shown. With 5 slots and 2 items,
		/// indices 2 to 4 are hidden.
		/// </summary>
		public static void UpdateScrollGrid<TSlot>(UIScrollView scrollView, UIGrid grid, List<TSlot> slots, int newDataLength, TSlot prefab, Action<int, TSlot> onInitCallback, Action<int, TSlot> onSetDataCallback)
			where TSlot : MonoBehaviour
		{
			scrollView.ResetPosition();
			int delta = newDataLength - slots.Count;
			if (delta > 0) {
				AddChildren(grid, prefab, slots, delta);
				for(int i = slots.Count - delta; i < slots.Count; i++)
					onInitCallback.Fire(i, slots[i]);
			}

			for (int i = 0; i < newDataLength; i++)
			{
				var slot = slots[i];
				onSetDataCallback.Fire(i, slot);
				slot.gameObject.SetActive(true);

			}
			for (int i = newDataLength; i < slots.Count; i++)
			{
				slots[i].gameObject.SetActive(false);
			}
			grid.Reposition();			
			scrollView.ResetPosition();
		}
	}

	/// <summary>
	/// Clamps the screen width between the widths that the min and max ratios give at the current
	/// height, then scales by _virtualHeight / height. E.g. at 1080 with 4:3 and 16:9, a 2560 wide
	/// screen clamps to 1920 and becomes 1280 by 720 at _virtualHeight 720.
	/// </summary>
	public class ScreenBoundsWidget : MonoBehaviour {
		[SerializeField] protected UIWidget _widget;
		[SerializeField] protected Vector2 _minWidthRatio;
		[SerializeField] protected Vector2 _maxWidthRatio;
		[SerializeField] protected int _virtualHeight;

		void Awake() {
			UICamera.onScreenResize += OnScreenResize;
			OnScreenResize();
		}

		void OnDestroy() {
			// The event is static, so without this the handler would keep running for a destroyed
			// component.
			UICamera.onScreenResize -= OnScreenResize;
		}

		private void OnScreenResize() {
			float height = Screen.height;
			float width = Screen.width;
			float minWidth = GetWidth(_minWidthRatio, height);
			float maxWidth = GetWidth(_maxWidthRatio, height);
			width = Mathf.Clamp(width, minWidth, maxWidth);
			float ratio = _virtualHeight / height;
			_widget.width = Mathf.RoundToInt(width * ratio);
			_widget.height = Mathf.RoundToInt(height * ratio);
		}

		private float GetWidth(Vector2 ratio, float height) {
			return ratio.x * height / ratio.y;
		}
	}
}
