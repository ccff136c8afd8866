// Stand-in for NGUI's UIWidget (NGUI not available here): nothing is drawn (drawCall stays null), but the widget keeps
// what NGUI keeps as plain numbers: depth, colour and alpha, width and height, pivot; its corners and bounds come from
// them and its transform, its panel is the nearest UIPanel above it, and its final alpha multiplies its parents'.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight
	}

	public enum AspectRatioSource
	{
		Free,
		BasedOnWidth,
		BasedOnHeight
	}

	public delegate void OnDimensionsChanged();
	public delegate void OnPostFillCallback(UIWidget widget, int bufferOffset, List<Vector3> verts, List<Vector2> uvs, List<Color> cols);
	public delegate bool HitCheck(Vector3 worldPos);

	[HideInInspector] [SerializeField] protected Color mColor = Color.white;
	[HideInInspector] [SerializeField] protected Pivot mPivot = Pivot.Center;
	[HideInInspector] [SerializeField] protected int mWidth = 100;
	[HideInInspector] [SerializeField] protected int mHeight = 100;
	[HideInInspector] [SerializeField] protected int mDepth;

	/// <summary>Called (on the widget's next Update) after its dimensions changed.</summary>
	public OnDimensionsChanged onChange;

	/// <summary>Called by OnFill implementations after they wrote the widget's vertices, to let others edit them.</summary>
	public OnPostFillCallback onPostFill;

	public UIDrawCall.OnRenderCallback onRender;
	public bool autoResizeBoxCollider;
	public bool hideIfOffScreen;
	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
	public float aspectRatio = 1f;
	public HitCheck hitCheck;

	/// <summary>The panel the widget belongs to: the nearest UIPanel above it once the widget has started, null before.</summary>
	[NonSerialized] public UIPanel panel;

	/// <summary>Always null: there is no renderer, so no widget is ever drawn.</summary>
	[NonSerialized] public UIDrawCall drawCall;

	[NonSerialized] protected Vector4 mDrawRegion = new Vector4(0f, 0f, 1f, 1f);
	[NonSerialized] protected Vector3[] mCorners = new Vector3[4];
	[NonSerialized] bool mMoved;

	// --- dimensions ------------------------------------------------------------------------------

	/// <summary>Width in pixels, at least <see cref="minWidth"/>; the pivot point stays where it is.</summary>
	public int width
	{
		get { return mWidth; }
		set
		{
			int min = minWidth;
			if (value < min) value = min;
			if (mWidth != value && keepAspectRatio != AspectRatioSource.BasedOnHeight) SetDimensions(value, mHeight);
		}
	}

	/// <summary>Height in pixels, at least <see cref="minHeight"/>; the pivot point stays where it is.</summary>
	public int height
	{
		get { return mHeight; }
		set
		{
			int min = minHeight;
			if (value < min) value = min;
			if (mHeight != value && keepAspectRatio != AspectRatioSource.BasedOnWidth) SetDimensions(mWidth, value);
		}
	}

	public virtual int minWidth { get { return 2; } }
	public virtual int minHeight { get { return 2; } }

	public void SetDimensions(int w, int h)
	{
		if (mWidth == w && mHeight == h) return;
		mWidth = w;
		mHeight = h;
		if (keepAspectRatio == AspectRatioSource.BasedOnWidth) mHeight = Mathf.RoundToInt(mWidth / aspectRatio);
		else if (keepAspectRatio == AspectRatioSource.BasedOnHeight) mWidth = Mathf.RoundToInt(mHeight * aspectRatio);
		else if (keepAspectRatio == AspectRatioSource.Free) aspectRatio = mWidth / (float)mHeight;
		mMoved = true;
		if (autoResizeBoxCollider) ResizeCollider();
		MarkAsChanged();
	}

	/// <summary>The part of the widget that is drawn, 0..1 from the bottom-left: (x0, y0, x1, y1).</summary>
	public Vector4 drawRegion
	{
		get { return mDrawRegion; }
		set
		{
			if (mDrawRegion != value)
			{
				mDrawRegion = value;
				if (autoResizeBoxCollider) ResizeCollider();
				MarkAsChanged();
			}
		}
	}

	// --- colour and depth ------------------------------------------------------------------------

	public Color color
	{
		get { return mColor; }
		set
		{
			if (mColor != value)
			{
				bool alphaChange = mColor.a != value.a;
				mColor = value;
				Invalidate(alphaChange);
			}
		}
	}

	public override float alpha
	{
		get { return mColor.a; }
		set
		{
			if (mColor.a != value)
			{
				mColor.a = value;
				Invalidate(true);
			}
		}
	}

	/// <summary>Drawing order inside the panel: higher is in front. The panel keeps its widgets sorted by it.</summary>
	public int depth
	{
		get { return mDepth; }
		set
		{
			if (mDepth == value) return;
			if (panel != null) panel.RemoveWidget(this);
			mDepth = value;
			if (panel != null) panel.AddWidget(this);
			MarkAsChanged();
		}
	}

	/// <summary>The widget's alpha times its parents' (widgets and panels), stored in <see cref="UIRect.finalAlpha"/>.</summary>
	public override float CalculateFinalAlpha(int frameID)
	{
		UIRect pt = parent;
		finalAlpha = pt != null ? pt.CalculateFinalAlpha(frameID) * mColor.a : mColor.a;
		return finalAlpha;
	}

	// --- pivot and corners -----------------------------------------------------------------------

	/// <summary>Setting it keeps the widget where it is on screen: the transform moves to the new pivot point.</summary>
	public Pivot pivot
	{
		get { return mPivot; }
		set
		{
			if (mPivot == value) return;
			Vector3 before = worldCorners[0];
			mPivot = value;
			mChanged = true;
			Vector3 after = worldCorners[0];
			Transform t = cachedTransform;
			Vector3 pos = t.position;
			float z = t.localPosition.z;
			pos.x += before.x - after.x;
			pos.y += before.y - after.y;
			t.position = pos;
			pos = t.localPosition;
			pos.x = Mathf.Round(pos.x);
			pos.y = Mathf.Round(pos.y);
			pos.z = z;
			t.localPosition = pos;
		}
	}

	/// <summary>The pivot, set without moving the transform (the widget moves around it).</summary>
	public Pivot rawPivot
	{
		get { return mPivot; }
		set
		{
			if (mPivot == value) return;
			mPivot = value;
			if (autoResizeBoxCollider) ResizeCollider();
			MarkAsChanged();
		}
	}

	public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(pivot); } }

	/// <summary>Bottom-left, top-left, top-right, bottom-right, in the widget's own space (NGUI's shared array).</summary>
	public override Vector3[] localCorners
	{
		get
		{
			Vector2 offset = pivotOffset;
			float x0 = -offset.x * mWidth;
			float y0 = -offset.y * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;
			mCorners[0] = new Vector3(x0, y0);
			mCorners[1] = new Vector3(x0, y1);
			mCorners[2] = new Vector3(x1, y1);
			mCorners[3] = new Vector3(x1, y0);
			return mCorners;
		}
	}

	/// <summary>The local corners placed by the transform into world space.</summary>
	public override Vector3[] worldCorners
	{
		get
		{
			Vector2 offset = pivotOffset;
			float x0 = -offset.x * mWidth;
			float y0 = -offset.y * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;
			Transform wt = cachedTransform;
			mCorners[0] = wt.TransformPoint(x0, y0, 0f);
			mCorners[1] = wt.TransformPoint(x0, y1, 0f);
			mCorners[2] = wt.TransformPoint(x1, y1, 0f);
			mCorners[3] = wt.TransformPoint(x1, y0, 0f);
			return mCorners;
		}
	}

	public virtual Vector2 localSize
	{
		get
		{
			Vector3[] cr = localCorners;
			return cr[2] - cr[0];
		}
	}

	/// <summary>The drawn rect in local space, (x0, y0, x1, y1): the corners cut down to the draw region.</summary>
	public virtual Vector4 drawingDimensions
	{
		get
		{
			Vector2 offset = pivotOffset;
			float x0 = -offset.x * mWidth;
			float y0 = -offset.y * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;
			return new Vector4(
				mDrawRegion.x == 0f ? x0 : Mathf.Lerp(x0, x1, mDrawRegion.x),
				mDrawRegion.y == 0f ? y0 : Mathf.Lerp(y0, y1, mDrawRegion.y),
				mDrawRegion.z == 1f ? x1 : Mathf.Lerp(x0, x1, mDrawRegion.z),
				mDrawRegion.w == 1f ? y1 : Mathf.Lerp(y0, y1, mDrawRegion.w));
		}
	}

	/// <summary>Fits the object's BoxCollider to the widget's drawn rect.</summary>
	public void ResizeCollider()
	{
		var box = GetComponent<BoxCollider>();
		if (box == null) return;
		Vector4 dr = drawingDimensions;
		box.center = new Vector3((dr.x + dr.z) * 0.5f, (dr.y + dr.w) * 0.5f, box.center.z);
		box.size = new Vector3(dr.z - dr.x, dr.w - dr.y, box.size.z);
	}

	// --- material ----------------------------------------------------------------------------------

	public virtual Material material
	{
		get { return null; }
		set { throw new NotImplementedException(GetType() + " has no material setter"); }
	}

	public virtual Texture mainTexture
	{
		get
		{
			Material mat = material;
			return mat != null ? mat.mainTexture : null;
		}
		set { throw new NotImplementedException(GetType() + " has no mainTexture setter"); }
	}

	public virtual Shader shader
	{
		get
		{
			Material mat = material;
			return mat != null ? mat.shader : null;
		}
		set { throw new NotImplementedException(GetType() + " has no shader setter"); }
	}

	/// <summary>Sliced border in pixels: left, bottom, right, top.</summary>
	public virtual Vector4 border
	{
		get { return Vector4.zero; }
		set { }
	}

	// --- changes and panel ---------------------------------------------------------------------

	/// <summary>Marks the widget as needing a rebuild (there is none to do: nothing is drawn).</summary>
	public virtual void MarkAsChanged()
	{
		mChanged = true;
	}

	/// <summary>Joins the nearest UIPanel above (none is created when there is none); only once started, enabled and active.</summary>
	public UIPanel CreatePanel()
	{
		if (mStarted && panel == null && enabled && NGUITools.GetActive(gameObject))
		{
			panel = UIPanel.Find(cachedTransform);
			if (panel != null)
			{
				panel.AddWidget(this);
				Invalidate(true);
			}
		}
		return panel;
	}

	public void RemoveFromPanel()
	{
		if (panel != null)
		{
			panel.RemoveWidget(this);
			panel = null;
		}
		drawCall = null;
	}

	public override void ParentHasChanged()
	{
		base.ParentHasChanged();
		if (panel != null && panel != UIPanel.Find(cachedTransform))
		{
			RemoveFromPanel();
			CreatePanel();
		}
	}

	/// <summary>Rounds the position and scale to whole pixels; sprites and textures also take their natural size.</summary>
	public virtual void MakePixelPerfect()
	{
		Transform t = cachedTransform;
		Vector3 pos = t.localPosition;
		pos.z = Mathf.Round(pos.z);
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		t.localPosition = pos;
		Vector3 ls = t.localScale;
		t.localScale = new Vector3(Mathf.Round(ls.x), Mathf.Round(ls.y), 1f);
	}

	/// <summary>Writes the widget's geometry; a plain widget has none. Nothing calls it here: nothing is drawn.</summary>
	public virtual void OnFill(List<Vector3> verts, List<Vector2> uvs, List<Color> cols) { }

	// --- lifecycle -------------------------------------------------------------------------------

	protected override void OnInit()
	{
		base.OnInit();
		RemoveFromPanel();
		CreatePanel();
	}

	protected override void OnStart() { }

	protected override void OnUpdate()
	{
		if (panel == null) CreatePanel();
		CalculateFinalAlpha(Time.frameCount);
		if (mMoved)
		{
			mMoved = false;
			if (onChange != null) onChange();
		}
	}

	protected override void OnDisable()
	{
		RemoveFromPanel();
		base.OnDisable();
	}

	void OnDestroy()
	{
		RemoveFromPanel();
	}
}
