// Stand-in for NGUI's UIBasicSprite (NGUI not available here): the base of sprites and textures: type, flip, fill,
// slicing and gradient settings kept as NGUI keeps them. Nothing draws, but Fill writes the quads NGUI writes for
// simple, sliced and horizontally or vertically filled sprites (radial fills and tiled sprites as one simple quad,
// advanced ones as sliced), for the OnFill overrides that call it.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the sprite settings behind setters that flag a redraw only on a real change: type, flip
/// and the gradient switch call MarkAsChanged, fill direction, amount and invert set only mChanged,
/// and the gradient colours mark a change only while the gradient is on. Fill saves the outer and
/// inner uv rects in fields, then the sliced, filled or simple writer reads them with the drawing
/// size, the flipped uvs and the drawing colour to append four vertices, four uvs and four colours
/// per quad; a sliced sprite whose scaled border is all zero becomes one simple quad.
/// </summary>
public abstract class UIBasicSprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
		Tiled,
		Filled,
		Advanced
	}

	public enum FillDirection
	{
		Horizontal,
		Vertical,
		Radial90,
		Radial180,
		Radial360
	}

	public enum AdvancedType
	{
		Invisible,
		Sliced,
		Tiled
	}

	public enum Flip
	{
		Nothing,
		Horizontally,
		Vertically,
		Both
	}

	[HideInInspector] [SerializeField] protected Type mType = Type.Simple;
	[HideInInspector] [SerializeField] protected FillDirection mFillDirection = FillDirection.Radial360;
	[HideInInspector] [SerializeField] protected float mFillAmount = 1f;
	[HideInInspector] [SerializeField] protected bool mInvert;
	[HideInInspector] [SerializeField] protected Flip mFlip = Flip.Nothing;
	[HideInInspector] [SerializeField] protected bool mApplyGradient;
	[HideInInspector] [SerializeField] protected Color mGradientTop = Color.white;
	[HideInInspector] [SerializeField] protected Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f);

	[System.NonSerialized] Rect mInnerUV;
	[System.NonSerialized] Rect mOuterUV;

	public AdvancedType centerType = AdvancedType.Sliced;
	/// <summary>
	/// leftType, rightType, bottomType and topType are kept but never read in this stub, so an
	/// Advanced sprite's border pieces are always stretched as in Sliced, whereas NGUI tiles or
	/// hides each border piece by its type; centerType Invisible is honoured, as in NGUI.
	/// </summary>
	public AdvancedType leftType = AdvancedType.Sliced;
	public AdvancedType rightType = AdvancedType.Sliced;
	public AdvancedType bottomType = AdvancedType.Sliced;
	public AdvancedType topType = AdvancedType.Sliced;

	static readonly Vector2[] mTempPos = new Vector2[4];
	static readonly Vector2[] mTempUVs = new Vector2[4];

	public virtual Type type
	{
		get { return mType; }
		set
		{
			if (mType != value)
			{
				mType = value;
				MarkAsChanged();
			}
		}
	}

	public Flip flip
	{
		get { return mFlip; }
		set
		{
			if (mFlip != value)
			{
				mFlip = value;
				MarkAsChanged();
			}
		}
	}

	public FillDirection fillDirection
	{
		get { return mFillDirection; }
		set
		{
			if (mFillDirection != value)
			{
				mFillDirection = value;
				mChanged = true;
			}
		}
	}

	/// <summary>How much of a Filled sprite shows, 0..1.</summary>
	public float fillAmount
	{
		get { return mFillAmount; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mFillAmount != val)
			{
				mFillAmount = val;
				mChanged = true;
			}
		}
	}

	/// <summary>Whether a Filled sprite fills from the other end.</summary>
	public bool invert
	{
		get { return mInvert; }
		set
		{
			if (mInvert != value)
			{
				mInvert = value;
				mChanged = true;
			}
		}
	}

	public bool applyGradient
	{
		get { return mApplyGradient; }
		set
		{
			if (mApplyGradient != value)
			{
				mApplyGradient = value;
				MarkAsChanged();
			}
		}
	}

	public Color gradientTop
	{
		get { return mGradientTop; }
		set
		{
			if (mGradientTop != value)
			{
				mGradientTop = value;
				if (mApplyGradient) MarkAsChanged();
			}
		}
	}

	public Color gradientBottom
	{
		get { return mGradientBottom; }
		set
		{
			if (mGradientBottom != value)
			{
				mGradientBottom = value;
				if (mApplyGradient) MarkAsChanged();
			}
		}
	}

	public bool hasBorder
	{
		get
		{
			Vector4 br = border;
			return br.x != 0f || br.y != 0f || br.z != 0f || br.w != 0f;
		}
	}

	public virtual bool premultipliedAlpha { get { return false; } }
	public virtual float pixelSize { get { return 1f; } }

	/// <summary>A sliced sprite is at least as wide as its left and right borders.</summary>
	public override int minWidth
	{
		get
		{
			if (type == Type.Sliced || type == Type.Advanced)
			{
				Vector4 b = border * pixelSize;
				int min = Mathf.RoundToInt(b.x + b.z);
				return Mathf.Max(base.minWidth, (min & 1) == 1 ? min + 1 : min);
			}
			return base.minWidth;
		}
	}

	public override int minHeight
	{
		get
		{
			if (type == Type.Sliced || type == Type.Advanced)
			{
				Vector4 b = border * pixelSize;
				int min = Mathf.RoundToInt(b.y + b.w);
				return Mathf.Max(base.minHeight, (min & 1) == 1 ? min + 1 : min);
			}
			return base.minHeight;
		}
	}

	Vector4 drawingUVs
	{
		get
		{
			switch (mFlip)
			{
				case Flip.Horizontally: return new Vector4(mOuterUV.xMax, mOuterUV.yMin, mOuterUV.xMin, mOuterUV.yMax);
				case Flip.Vertically: return new Vector4(mOuterUV.xMin, mOuterUV.yMax, mOuterUV.xMax, mOuterUV.yMin);
				case Flip.Both: return new Vector4(mOuterUV.xMax, mOuterUV.yMax, mOuterUV.xMin, mOuterUV.yMin);
				default: return new Vector4(mOuterUV.xMin, mOuterUV.yMin, mOuterUV.xMax, mOuterUV.yMax);
			}
		}
	}

	Color drawingColor
	{
		get
		{
			Color colF = color;
			colF.a = finalAlpha;
			if (premultipliedAlpha) colF = NGUITools.ApplyPMA(colF);
			return colF;
		}
	}

	/// <summary>
	/// Appends the sprite's quads (four vertices each, with uvs from the <paramref name="outer"/> and <paramref name="inner"/>
	/// texture rects and the drawing colour) to the buffers.
	/// </summary>
	protected void Fill(List<Vector3> verts, List<Vector2> uvs, List<Color> cols, Rect outer, Rect inner)
	{
		mOuterUV = outer;
		mInnerUV = inner;
		switch (type)
		{
			case Type.Sliced:
			case Type.Advanced:
				SlicedFill(verts, uvs, cols);
				break;
			case Type.Filled:
				FilledFill(verts, uvs, cols);
				break;
			default:
				SimpleFill(verts, uvs, cols);
				break;
		}
	}

	void AddQuad(List<Vector3> verts, List<Vector2> uvs, List<Color> cols, Vector4 v, Vector4 u, Color c)
	{
		verts.Add(new Vector3(v.x, v.y));
		verts.Add(new Vector3(v.x, v.w));
		verts.Add(new Vector3(v.z, v.w));
		verts.Add(new Vector3(v.z, v.y));
		uvs.Add(new Vector2(u.x, u.y));
		uvs.Add(new Vector2(u.x, u.w));
		uvs.Add(new Vector2(u.z, u.w));
		uvs.Add(new Vector2(u.z, u.y));
		AddColours(cols, c, 1, 2, 2, 1);
	}

	void AddColours(List<Color> cols, Color c, int y0, int y1, int y2, int y3)
	{
		if (!mApplyGradient)
		{
			cols.Add(c);
			cols.Add(c);
			cols.Add(c);
			cols.Add(c);
			return;
		}
		cols.Add(GradientColour(c, y0));
		cols.Add(GradientColour(c, y1));
		cols.Add(GradientColour(c, y2));
		cols.Add(GradientColour(c, y3));
	}

	Color GradientColour(Color c, int y) { return y <= 1 ? c * mGradientBottom : c * mGradientTop; }

	void SimpleFill(List<Vector3> verts, List<Vector2> uvs, List<Color> cols)
	{
		AddQuad(verts, uvs, cols, drawingDimensions, drawingUVs, drawingColor);
	}

	void SlicedFill(List<Vector3> verts, List<Vector2> uvs, List<Color> cols)
	{
		Vector4 br = border * pixelSize;
		if (br.x == 0f && br.y == 0f && br.z == 0f && br.w == 0f)
		{
			SimpleFill(verts, uvs, cols);
			return;
		}

		Color c = drawingColor;
		Vector4 v = drawingDimensions;
		mTempPos[0].x = v.x;
		mTempPos[0].y = v.y;
		mTempPos[3].x = v.z;
		mTempPos[3].y = v.w;

		if (mFlip == Flip.Horizontally || mFlip == Flip.Both)
		{
			mTempPos[1].x = mTempPos[0].x + br.z;
			mTempPos[2].x = mTempPos[3].x - br.x;
			mTempUVs[3].x = mOuterUV.xMin;
			mTempUVs[2].x = mInnerUV.xMin;
			mTempUVs[1].x = mInnerUV.xMax;
			mTempUVs[0].x = mOuterUV.xMax;
		}
		else
		{
			mTempPos[1].x = mTempPos[0].x + br.x;
			mTempPos[2].x = mTempPos[3].x - br.z;
			mTempUVs[0].x = mOuterUV.xMin;
			mTempUVs[1].x = mInnerUV.xMin;
			mTempUVs[2].x = mInnerUV.xMax;
			mTempUVs[3].x = mOuterUV.xMax;
		}

		if (mFlip == Flip.Vertically || mFlip == Flip.Both)
		{
			mTempPos[1].y = mTempPos[0].y + br.w;
			mTempPos[2].y = mTempPos[3].y - br.y;
			mTempUVs[3].y = mOuterUV.yMin;
			mTempUVs[2].y = mInnerUV.yMin;
			mTempUVs[1].y = mInnerUV.yMax;
			mTempUVs[0].y = mOuterUV.yMax;
		}
		else
		{
			mTempPos[1].y = mTempPos[0].y + br.y;
			mTempPos[2].y = mTempPos[3].y - br.w;
			mTempUVs[0].y = mOuterUV.yMin;
			mTempUVs[1].y = mInnerUV.yMin;
			mTempUVs[2].y = mInnerUV.yMax;
			mTempUVs[3].y = mOuterUV.yMax;
		}

		for (int x = 0; x < 3; ++x)
		{
			int x2 = x + 1;
			for (int y = 0; y < 3; ++y)
			{
				if (centerType == AdvancedType.Invisible && x == 1 && y == 1) continue;
				int y2 = y + 1;
				verts.Add(new Vector3(mTempPos[x].x, mTempPos[y].y));
				verts.Add(new Vector3(mTempPos[x].x, mTempPos[y2].y));
				verts.Add(new Vector3(mTempPos[x2].x, mTempPos[y2].y));
				verts.Add(new Vector3(mTempPos[x2].x, mTempPos[y].y));
				uvs.Add(new Vector2(mTempUVs[x].x, mTempUVs[y].y));
				uvs.Add(new Vector2(mTempUVs[x].x, mTempUVs[y2].y));
				uvs.Add(new Vector2(mTempUVs[x2].x, mTempUVs[y2].y));
				uvs.Add(new Vector2(mTempUVs[x2].x, mTempUVs[y].y));
				AddColours(cols, c, y, y2, y2, y);
			}
		}
	}

	void FilledFill(List<Vector3> verts, List<Vector2> uvs, List<Color> cols)
	{
		if (mFillAmount < 0.001f) return;

		Vector4 v = drawingDimensions;
		Vector4 u = drawingUVs;
		Color c = drawingColor;

		if (mFillDirection == FillDirection.Horizontal)
		{
			float fill = (u.z - u.x) * mFillAmount;
			if (mInvert)
			{
				v.x = v.z - (v.z - v.x) * mFillAmount;
				u.x = u.z - fill;
			}
			else
			{
				v.z = v.x + (v.z - v.x) * mFillAmount;
				u.z = u.x + fill;
			}
		}
		else if (mFillDirection == FillDirection.Vertical)
		{
			float fill = (u.w - u.y) * mFillAmount;
			if (mInvert)
			{
				v.y = v.w - (v.w - v.y) * mFillAmount;
				u.y = u.w - fill;
			}
			else
			{
				v.w = v.y + (v.w - v.y) * mFillAmount;
				u.w = u.y + fill;
			}
		}

		AddQuad(verts, uvs, cols, v, u, c);
	}
}
