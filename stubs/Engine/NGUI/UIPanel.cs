// Stand-in for NGUI's UIPanel (NGUI not available here): nothing is drawn, but the panel keeps its depth, alpha, sorting
// order and clipping (base clip region, clip offset, softness) as numbers, keeps its widgets sorted by depth, tells
// onClipMove when the clipping moves, and answers IsVisible and CalculateConstrainOffset from its clip region as NGUI
// does. Without clipping its view is the screen, centred on the panel.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
	/// <summary>The enabled panels, sorted by depth.</summary>
	public static List<UIPanel> list = new List<UIPanel>();

	public delegate void OnClippingMoved(UIPanel panel);

	/// <summary>Called whenever the clip offset or the base clip region changes.</summary>
	public OnClippingMoved onClipMove;

	/// <summary>Whether a soft-clipped panel keeps content inside its softness border when constraining.</summary>
	public bool softBorderPadding = true;

	/// <summary>Whether <see cref="sortingOrder"/>, not depth, orders the panel among the others.</summary>
	public bool useSortingOrder;

	/// <summary>The widgets that belong to the panel, sorted by depth.</summary>
	[System.NonSerialized] public List<UIWidget> widgets = new List<UIWidget>();

	[HideInInspector] [SerializeField] float mAlpha = 1f;
	[HideInInspector] [SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[HideInInspector] [SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[HideInInspector] [SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);
	[HideInInspector] [SerializeField] int mDepth;
	[HideInInspector] [SerializeField] int mSortingOrder;
	[HideInInspector] [SerializeField] Vector2 mClipOffset = Vector2.zero;

	[System.NonSerialized] readonly Vector3[] mCorners = new Vector3[4];

	/// <summary>Panels draw in depth order (then by sorting order when set); changing it re-sorts <see cref="list"/>.</summary>
	public int depth
	{
		get { return mDepth; }
		set
		{
			if (mDepth != value)
			{
				mDepth = value;
				list.Sort(CompareFunc);
			}
		}
	}

	public int sortingOrder
	{
		get { return mSortingOrder; }
		set
		{
			if (mSortingOrder != value)
			{
				mSortingOrder = value;
				list.Sort(CompareFunc);
			}
		}
	}

	static int CompareFunc(UIPanel a, UIPanel b)
	{
		if (a == b || a == null || b == null) return 0;
		if (a.useSortingOrder && b.useSortingOrder && a.mSortingOrder != b.mSortingOrder) return a.mSortingOrder.CompareTo(b.mSortingOrder);
		if (a.mDepth != b.mDepth) return a.mDepth.CompareTo(b.mDepth);
		return a.GetInstanceID().CompareTo(b.GetInstanceID());
	}

	/// <summary>The panel's own alpha, 0..1; its widgets are multiplied by it (and by the parent panels').</summary>
	public override float alpha
	{
		get { return mAlpha; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mAlpha != val)
			{
				mAlpha = val;
				Invalidate(true);
			}
		}
	}

	public override float CalculateFinalAlpha(int frameID)
	{
		UIRect pt = parent;
		finalAlpha = pt != null ? pt.CalculateFinalAlpha(frameID) * mAlpha : mAlpha;
		return finalAlpha;
	}

	/// <summary>The nearest panel above this one, or null.</summary>
	public UIPanel parentPanel
	{
		get
		{
			Transform p = cachedTransform.parent;
			return p != null ? NGUITools.FindInParents<UIPanel>(p) : null;
		}
	}

	// --- clipping --------------------------------------------------------------------------------

	public UIDrawCall.Clipping clipping
	{
		get { return mClipping; }
		set
		{
			if (mClipping != value)
			{
				mClipping = value;
				Invalidate(true);
			}
		}
	}

	/// <summary>
	/// Moves the clip region without touching the base region (scroll views move the transform one way and this the other);
	/// a change of more than 0.001 calls <see cref="onClipMove"/>.
	/// </summary>
	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			if (Mathf.Abs(mClipOffset.x - value.x) > 0.001f || Mathf.Abs(mClipOffset.y - value.y) > 0.001f)
			{
				mClipOffset = value;
				Invalidate(false);
				if (onClipMove != null) onClipMove(this);
			}
		}
	}

	/// <summary>The clip region as set: centre x, centre y, width, height, in the panel's space.</summary>
	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set
		{
			if (Mathf.Abs(mClipRange.x - value.x) > 0.001f || Mathf.Abs(mClipRange.y - value.y) > 0.001f
				|| Mathf.Abs(mClipRange.z - value.z) > 0.001f || Mathf.Abs(mClipRange.w - value.w) > 0.001f)
			{
				mClipRange = value;
				UIScrollView sv = GetComponent<UIScrollView>();
				if (sv != null) sv.UpdatePosition();
				if (onClipMove != null) onClipMove(this);
			}
		}
	}

	/// <summary>The clip region in effect: the base region moved by the clip offset (the screen when not clipping).</summary>
	public Vector4 finalClipRegion
	{
		get
		{
			Vector2 size = GetViewSize();
			if (mClipping != UIDrawCall.Clipping.None) return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, size.x, size.y);
			return new Vector4(0f, 0f, size.x, size.y);
		}
	}

	public Vector2 clipSoftness
	{
		get { return mClipSoftness; }
		set { mClipSoftness = value; }
	}

	public float width { get { return GetViewSize().x; } }
	public float height { get { return GetViewSize().y; } }

	/// <summary>The clip region's size when clipping, the screen's otherwise.</summary>
	public Vector2 GetViewSize()
	{
		if (mClipping != UIDrawCall.Clipping.None) return new Vector2(mClipRange.z, mClipRange.w);
		return new Vector2(Screen.width, Screen.height);
	}

	/// <summary>The corners of the clip region (or of the view) in the panel's space.</summary>
	public override Vector3[] localCorners
	{
		get
		{
			GetViewRect(out float x0, out float y0, out float x1, out float y1);
			mCorners[0] = new Vector3(x0, y0);
			mCorners[1] = new Vector3(x0, y1);
			mCorners[2] = new Vector3(x1, y1);
			mCorners[3] = new Vector3(x1, y0);
			return mCorners;
		}
	}

	/// <summary>The corners of the clip region (or of the view) in world space.</summary>
	public override Vector3[] worldCorners
	{
		get
		{
			GetViewRect(out float x0, out float y0, out float x1, out float y1);
			Transform wt = cachedTransform;
			mCorners[0] = wt.TransformPoint(x0, y0, 0f);
			mCorners[1] = wt.TransformPoint(x0, y1, 0f);
			mCorners[2] = wt.TransformPoint(x1, y1, 0f);
			mCorners[3] = wt.TransformPoint(x1, y0, 0f);
			return mCorners;
		}
	}

	void GetViewRect(out float x0, out float y0, out float x1, out float y1)
	{
		if (mClipping != UIDrawCall.Clipping.None)
		{
			x0 = mClipOffset.x + mClipRange.x - 0.5f * mClipRange.z;
			y0 = mClipOffset.y + mClipRange.y - 0.5f * mClipRange.w;
			x1 = x0 + mClipRange.z;
			y1 = y0 + mClipRange.w;
		}
		else
		{
			Vector2 size = GetViewSize();
			x0 = -0.5f * size.x;
			y0 = -0.5f * size.y;
			x1 = x0 + size.x;
			y1 = y0 + size.y;
		}
	}

	/// <summary>Whether the quad of world-space points overlaps the panel's clip region (or view).</summary>
	public bool IsVisible(Vector3 a, Vector3 b, Vector3 c, Vector3 d)
	{
		Matrix4x4 worldToLocal = cachedTransform.worldToLocalMatrix;
		a = worldToLocal.MultiplyPoint3x4(a);
		b = worldToLocal.MultiplyPoint3x4(b);
		c = worldToLocal.MultiplyPoint3x4(c);
		d = worldToLocal.MultiplyPoint3x4(d);

		float minx = Mathf.Min(a.x, b.x, c.x, d.x);
		float maxx = Mathf.Max(a.x, b.x, c.x, d.x);
		float miny = Mathf.Min(a.y, b.y, c.y, d.y);
		float maxy = Mathf.Max(a.y, b.y, c.y, d.y);

		GetClipBox(out Vector2 min, out Vector2 max);
		if (maxx < min.x) return false;
		if (maxy < min.y) return false;
		if (minx > max.x) return false;
		if (miny > max.y) return false;
		return true;
	}

	/// <summary>
	/// Whether the widget shows through this panel and every clipping panel above it; panels that do not clip let
	/// everything through unless the widget hides when off screen.
	/// </summary>
	public bool IsVisible(UIWidget w)
	{
		UIPanel p = this;
		Vector3[] corners = null;
		while (p != null)
		{
			if ((p.mClipping == UIDrawCall.Clipping.None || p.mClipping == UIDrawCall.Clipping.ConstrainButDontClip) && !w.hideIfOffScreen)
			{
				p = p.parentPanel;
				continue;
			}
			if (corners == null) corners = w.worldCorners;
			if (!p.IsVisible(corners[0], corners[1], corners[2], corners[3])) return false;
			p = p.parentPanel;
		}
		return true;
	}

	void GetClipBox(out Vector2 min, out Vector2 max)
	{
		Vector2 size = GetViewSize() * 0.5f;
		float x = mClipOffset.x + mClipRange.x;
		float y = mClipOffset.y + mClipRange.y;
		min = new Vector2(x - size.x, y - size.y);
		max = new Vector2(x + size.x, y + size.y);
	}

	/// <summary>
	/// The offset that brings the rect (min..max, in the panel's space) inside the final clip region (less the softness
	/// border of a soft-clipped panel); zero when it is inside already. A rect larger than the region is kept from leaving
	/// gaps at its edges.
	/// </summary>
	public virtual Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		Vector4 cr = finalClipRegion;
		float offsetX = cr.z * 0.5f;
		float offsetY = cr.w * 0.5f;

		var minRect = new Vector2(min.x, min.y);
		var maxRect = new Vector2(max.x, max.y);
		var minArea = new Vector2(cr.x - offsetX, cr.y - offsetY);
		var maxArea = new Vector2(cr.x + offsetX, cr.y + offsetY);

		if (softBorderPadding && clipping == UIDrawCall.Clipping.SoftClip)
		{
			minArea.x += mClipSoftness.x;
			minArea.y += mClipSoftness.y;
			maxArea.x -= mClipSoftness.x;
			maxArea.y -= mClipSoftness.y;
		}
		return NGUIMath.ConstrainRect(minRect, maxRect, minArea, maxArea);
	}

	// --- widgets ---------------------------------------------------------------------------------

	/// <summary>Adds the widget, keeping the list sorted by depth.</summary>
	public void AddWidget(UIWidget w)
	{
		if (w == null || widgets.Contains(w)) return;
		int i = widgets.Count;
		while (i > 0 && widgets[i - 1].depth > w.depth) --i;
		widgets.Insert(i, w);
	}

	public void RemoveWidget(UIWidget w)
	{
		widgets.Remove(w);
	}

	/// <summary>The panel that <paramref name="trans"/> or its nearest parent holds; none is created when there is none.</summary>
	public static UIPanel Find(Transform trans)
	{
		return NGUITools.FindInParents<UIPanel>(trans);
	}

	// --- lifecycle -------------------------------------------------------------------------------

	protected override void OnStart() { }

	protected override void OnInit()
	{
		if (list.Contains(this)) return;
		base.OnInit();
		list.Add(this);
		list.Sort(CompareFunc);
	}

	protected override void OnUpdate()
	{
		CalculateFinalAlpha(Time.frameCount);
	}

	protected override void OnDisable()
	{
		list.Remove(this);
		base.OnDisable();
	}
}
