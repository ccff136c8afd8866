// Stand-in for NGUI's UITexture (NGUI not available here): keeps its texture (mainTexture), material, shader, uv rect
// and border; MakePixelPerfect takes the texture's size. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[HideInInspector] [SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);
	[HideInInspector] [SerializeField] Texture mTexture;
	[HideInInspector] [SerializeField] Material mMat;
	[HideInInspector] [SerializeField] Shader mShader;
	[HideInInspector] [SerializeField] Vector4 mBorder = Vector4.zero;
	[HideInInspector] [SerializeField] bool mFixedAspect;

	/// <summary>The texture set on it, otherwise its material's.</summary>
	public override Texture mainTexture
	{
		get
		{
			if (mTexture != null) return mTexture;
			if (mMat != null) return mMat.mainTexture;
			return null;
		}
		set
		{
			if (mTexture != value)
			{
				RemoveFromPanel();
				mTexture = value;
				MarkAsChanged();
				CreatePanel();
			}
		}
	}

	public override Material material
	{
		get { return mMat; }
		set
		{
			if (mMat != value)
			{
				RemoveFromPanel();
				mShader = null;
				mMat = value;
				MarkAsChanged();
				CreatePanel();
			}
		}
	}

	/// <summary>The material's shader, otherwise the one set (NGUI's "Unlit/Transparent Colored" by default).</summary>
	public override Shader shader
	{
		get
		{
			if (mMat != null) return mMat.shader;
			if (mShader == null) mShader = Shader.Find("Unlit/Transparent Colored");
			return mShader;
		}
		set
		{
			if (mShader != value)
			{
				RemoveFromPanel();
				mShader = value;
				mMat = null;
				MarkAsChanged();
				CreatePanel();
			}
		}
	}

	public override bool premultipliedAlpha
	{
		get
		{
			Material mat = material;
			Shader sh = mat != null ? mat.shader : shader;
			return sh != null && sh.name.Contains("Premultiplied");
		}
	}

	/// <summary>Sliced border in pixels: left, bottom, right, top.</summary>
	public override Vector4 border
	{
		get { return mBorder; }
		set
		{
			if (mBorder != value)
			{
				mBorder = value;
				MarkAsChanged();
			}
		}
	}

	/// <summary>The part of the texture shown, in 0..1 texture coordinates.</summary>
	public Rect uvRect
	{
		get { return mRect; }
		set
		{
			if (mRect != value)
			{
				mRect = value;
				MarkAsChanged();
			}
		}
	}

	/// <summary>Whether the texture keeps its aspect ratio inside the widget's rect.</summary>
	public bool fixedAspect
	{
		get { return mFixedAspect; }
		set
		{
			if (mFixedAspect != value)
			{
				mFixedAspect = value;
				mDrawRegion = new Vector4(0f, 0f, 1f, 1f);
				MarkAsChanged();
			}
		}
	}

	/// <summary>The drawn rect in local space, cut down to the draw region (borders kept unless the aspect is fixed).</summary>
	public override Vector4 drawingDimensions
	{
		get
		{
			Vector2 offset = pivotOffset;
			float x0 = -offset.x * mWidth;
			float y0 = -offset.y * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;

			if (mTexture != null && mType != Type.Tiled)
			{
				int w = mTexture.width;
				int h = mTexture.height;
				int padRight = 0;
				int padTop = 0;
				float px = 1f;
				float py = 1f;

				if (w > 0 && h > 0 && (mType == Type.Simple || mType == Type.Filled))
				{
					if ((w & 1) != 0) ++padRight;
					if ((h & 1) != 0) ++padTop;
					px = 1f / w * mWidth;
					py = 1f / h * mHeight;
				}

				if (mFlip == Flip.Horizontally || mFlip == Flip.Both) x0 += padRight * px;
				else x1 -= padRight * px;
				if (mFlip == Flip.Vertically || mFlip == Flip.Both) y0 += padTop * py;
				else y1 -= padTop * py;
			}

			float fw = 0f;
			float fh = 0f;
			if (!mFixedAspect)
			{
				Vector4 br = border;
				fw = br.x + br.z;
				fh = br.y + br.w;
			}
			return new Vector4(
				Mathf.Lerp(x0, x1 - fw, mDrawRegion.x),
				Mathf.Lerp(y0, y1 - fh, mDrawRegion.y),
				Mathf.Lerp(x0 + fw, x1, mDrawRegion.z),
				Mathf.Lerp(y0 + fh, y1, mDrawRegion.w));
		}
	}

	/// <summary>With a fixed aspect, the draw region shrinks to the texture's aspect, centred in the widget.</summary>
	protected override void OnUpdate()
	{
		base.OnUpdate();
		if (!mFixedAspect) return;
		Texture tex = mainTexture;
		if (tex == null) return;

		int w = tex.width;
		int h = tex.height;
		if ((w & 1) == 1) ++w;
		if ((h & 1) == 1) ++h;
		float widgetWidth = mWidth;
		float widgetHeight = mHeight;
		float widgetAspect = widgetWidth / widgetHeight;
		float textureAspect = (float)w / h;

		if (textureAspect < widgetAspect)
		{
			float x = (widgetWidth - widgetHeight * textureAspect) / widgetWidth * 0.5f;
			drawRegion = new Vector4(x, 0f, 1f - x, 1f);
		}
		else
		{
			float y = (widgetHeight - widgetWidth / textureAspect) / widgetHeight * 0.5f;
			drawRegion = new Vector4(0f, y, 1f, 1f - y);
		}
	}

	/// <summary>Rounds the placement and takes the texture's size (the uv rect's part of it), rounded up to even numbers.</summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mType == Type.Tiled) return;

		Texture tex = mainTexture;
		if (tex == null) return;

		if (mType == Type.Simple || mType == Type.Filled || !hasBorder)
		{
			int w = Mathf.RoundToInt(tex.width * uvRect.width);
			int h = Mathf.RoundToInt(tex.height * uvRect.height);
			if ((w & 1) == 1) ++w;
			if ((h & 1) == 1) ++h;
			width = w;
			height = h;
		}
	}

	/// <summary>The texture's quads; nothing without a texture.</summary>
	public override void OnFill(List<Vector3> verts, List<Vector2> uvs, List<Color> cols)
	{
		Texture tex = mainTexture;
		if (tex == null) return;

		var outer = new Rect(mRect.x * tex.width, mRect.y * tex.height, tex.width * mRect.width, tex.height * mRect.height);
		Rect inner = outer;
		Vector4 br = border;
		inner.xMin += br.x;
		inner.yMin += br.y;
		inner.xMax -= br.z;
		inner.yMax -= br.w;

		float w = 1f / tex.width;
		float h = 1f / tex.height;
		outer.xMin *= w;
		outer.xMax *= w;
		outer.yMin *= h;
		outer.yMax *= h;
		inner.xMin *= w;
		inner.xMax *= w;
		inner.yMin *= h;
		inner.yMax *= h;

		int offset = verts.Count;
		Fill(verts, uvs, cols, outer, inner);
		if (onPostFill != null) onPostFill(this, offset, verts, uvs, cols);
	}
}
