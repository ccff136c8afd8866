/*
 * Draws an atlas sprite as a 5 by 5 grid of quads whose bordered middle band can sit anywhere
 * inside the widget, instead of the fixed centered nine-slice. A serialized center rectangle is
 * grown or shrunk about its middle by a scale factor and cached. OnUpdate recomputes the cache
 * when the scale changes, and OnFill reads it to place the grid lines. The type is pinned to
 * Sliced.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class FillSlicedSprite: UISprite
{
    /// <summary>
    /// Center band in widget pixels, with x counted from the left edge and y from the top edge, as
    /// OnFill reads it back.
    /// </summary>
    [HideInInspector][SerializeField] protected Rect m_CenterPos;
    /// <summary>
    /// Scale applied to m_CenterPos about its middle; 1 leaves it unchanged.
    /// </summary>
    [HideInInspector][SerializeField] protected float mCenterScale = 1f;

    /// <summary>
    /// Scale the cached rectangle was built with. mCenterScale has no setter, so a direct change to
    /// that serialized field is caught only by comparing against this in OnUpdate.
    /// </summary>
    protected float mLastCenterScale = 0f;

    /// <summary>
    /// Six grid lines per axis: widget edge, band edge and border edge on each side. They are
    /// reused on every fill.
    /// </summary>
    private Vector3[] m_TempPos = new Vector3[6];
    private Vector2[] m_TempUVs = new Vector2[6];
    private Rect mOuterUV = new Rect();
    private Rect mInnerUV = new Rect();

    /// <summary>
    /// Scaled center rectangle, written by UpdateCenter and read by OnFill.
    /// </summary>
    private Rect mCurrentCenterPos;
    
    /// <summary>
    /// Any assigned type is replaced with Sliced, so this sprite always reports Sliced.
    /// </summary>
    public override Type type
    {
        get { return Type.Sliced; }
        set { base.type = Type.Sliced; }
    }
    
    public Rect centerPos
    {
        get { return m_CenterPos; }
        set
        {
            if (m_CenterPos != value)
            {
                m_CenterPos = value;
                UpdateCenter();
            }
        }
    }
    
    protected override void OnInit()
    {
        // Sliced is set before the base init runs, so setup already sees that type.
        base.type = Type.Sliced;
        base.OnInit();
        
        UpdateCenter();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        
        if (!Mathf.Approximately(mLastCenterScale, mCenterScale))
        {
            UpdateCenter();
        }
    }

    public override void OnFill(List<Vector3> verts, List<Vector2> uvs, List<Color> cols)
    {
        Texture tex = mainTexture;
        // Nothing is drawn without a texture or without an atlas sprite of the current name; a
        // found sprite is cached in mSprite.
        if (tex == null) return;
        if (mSprite == null) mSprite = atlas.GetSprite(spriteName);
        if (mSprite == null) return;

		// The texture is assumed to be inside the atlas
        Rect rectSprite = new Rect(0, 0, mWidth, mHeight);
        
        // inner center position inside the sprite
        Rect rectCenter = mCurrentCenterPos;
        // Clamping keeps the band inside the widget so no margin goes negative, e.g. a band from x
        // -10 to 50 in a 100-wide widget becomes 0 to 50.
        Clamp(rectSprite, ref rectCenter);

        // sprite margin according to center position
        Vector4 mSlicedOffset = new Vector4(
            rectCenter.xMin - rectSprite.xMin,
            rectSprite.yMax - rectCenter.yMax,
            rectSprite.xMax - rectCenter.xMax,
            rectCenter.yMin - rectSprite.yMin);

        // Outer UV is the whole sprite rectangle and inner UV is that rectangle minus its borders,
        // both in atlas pixels before conversion to 0..1 texture coordinates.
        mOuterUV.Set(mSprite.x, mSprite.y, mSprite.width, mSprite.height);
        mInnerUV.Set(mSprite.x + mSprite.borderLeft,
            mSprite.y + mSprite.borderTop,
            mSprite.width - mSprite.borderLeft - mSprite.borderRight,
            mSprite.height - mSprite.borderBottom - mSprite.borderTop);

        mOuterUV = NGUIMath.ConvertToTexCoords(mOuterUV, tex.width, tex.height);
        mInnerUV = NGUIMath.ConvertToTexCoords(mInnerUV, tex.width, tex.height);

        Vector4 mDrawingDimensions = drawingDimensions;
        Vector4 mBorder = border * atlas.pixelSize;
        // One texel in UV units; the outer UVs are pulled in by it so the margin quads sample just
        // inside the sprite's outer edge.
        Vector2 adjustment = new Vector2(1f / tex.width, 1f / tex.height);

        m_TempPos[0].x = mDrawingDimensions.x;
        m_TempPos[0].y = mDrawingDimensions.y;
        
        m_TempPos[5].x = mDrawingDimensions.z;
        m_TempPos[5].y = mDrawingDimensions.w;
        
        m_TempPos[1].x = m_TempPos[0].x + mSlicedOffset.x;
        m_TempPos[2].x = m_TempPos[1].x + mBorder.x ;
        m_TempPos[4].x = m_TempPos[5].x - mSlicedOffset.z;
        m_TempPos[3].x = m_TempPos[4].x - mBorder.z;
        
        m_TempUVs[0].x = mOuterUV.xMin + adjustment.x;
        m_TempUVs[1].x = mOuterUV.xMin + adjustment.x;
        m_TempUVs[2].x = mInnerUV.xMin;
        m_TempUVs[3].x = mInnerUV.xMax;
        m_TempUVs[4].x = mOuterUV.xMax - adjustment.x;
        m_TempUVs[5].x = mOuterUV.xMax - adjustment.x;

        // Same layout vertically, measured up from the bottom edge: the bottom margin and border
        // use the y components, and the top ones use w.
        m_TempPos[1].y = m_TempPos[0].y + mSlicedOffset.y;
        m_TempPos[2].y = m_TempPos[1].y + mBorder.y;
        m_TempPos[4].y = m_TempPos[5].y - mSlicedOffset.w;
        m_TempPos[3].y = m_TempPos[4].y - mBorder.w;
        
        m_TempUVs[0].y = mOuterUV.yMin + adjustment.y;
        m_TempUVs[1].y = mOuterUV.yMin + adjustment.y;
        m_TempUVs[2].y = mInnerUV.yMin;
        m_TempUVs[3].y = mInnerUV.yMax;
        m_TempUVs[4].y = mOuterUV.yMax - adjustment.y;
        m_TempUVs[5].y = mOuterUV.yMax - adjustment.y;
        
        Color c = color;
        c.a = finalAlpha;
        // With a premultiplied-alpha atlas, the color's RGB is multiplied by its alpha first.
        Color32 col = atlas.premultipliedAlpha ? NGUITools.ApplyPMA(c) : c;

        // Emits 25 quads with four vertices each, ordered bottom-left, top-left, top-right,
        // bottom-right. Cell (2,2) is the center and is skipped when centerType is Invisible,
        // leaving 24.
        for (int i = 0; i < 5; ++i)
        {
            int i1 = i + 1;
            for (int j = 0; j < 5; ++j)
            {
                if (centerType == AdvancedType.Invisible && i == 2 && j == 2) continue;

                int j1 = j + 1;

                verts.Add(new Vector3(m_TempPos[i].x, m_TempPos[j].y));
                verts.Add(new Vector3(m_TempPos[i].x, m_TempPos[j1].y));
                verts.Add(new Vector3(m_TempPos[i1].x, m_TempPos[j1].y));
                verts.Add(new Vector3(m_TempPos[i1].x, m_TempPos[j].y));

                uvs.Add(new Vector2(m_TempUVs[i].x, m_TempUVs[j].y));
                uvs.Add(new Vector2(m_TempUVs[i].x, m_TempUVs[j1].y));
                uvs.Add(new Vector2(m_TempUVs[i1].x, m_TempUVs[j1].y));
                uvs.Add(new Vector2(m_TempUVs[i1].x, m_TempUVs[j].y));

                cols.Add(col);
                cols.Add(col);
                cols.Add(col);
                cols.Add(col);
            }
        }
	}

    /// <summary>
    /// Grows the rectangle about its middle, e.g. (10, 10, 40, 20) at scale 1.5 becomes (0, 5, 60,
    /// 30). MarkAsChanged makes NGUI refill the geometry with the new band.
    /// </summary>
    private void UpdateCenter()
    {
        float lx = m_CenterPos.x - (m_CenterPos.width * mCenterScale - m_CenterPos.width) / 2;
        float ly = m_CenterPos.y - (m_CenterPos.height * mCenterScale - m_CenterPos.height) / 2;
        
        float w = m_CenterPos.width * mCenterScale;
        float h = m_CenterPos.height * mCenterScale;
        
        mCurrentCenterPos = new Rect(lx, ly, w, h);
        
        mLastCenterScale = mCenterScale;
        MarkAsChanged();
    }
    
    private static void Clamp(Rect borderRect, ref Rect inOutRect)
    {
        inOutRect.xMin = Mathf.Max(inOutRect.xMin, borderRect.xMin);
        inOutRect.yMin = Mathf.Max(inOutRect.yMin, borderRect.yMin);
        inOutRect.xMax = Mathf.Min(inOutRect.xMax, borderRect.xMax);
        inOutRect.yMax = Mathf.Min(inOutRect.yMax, borderRect.yMax);
    }
    
    /// <summary>
    /// Puts the scale back to 1, so the cached band equals m_CenterPos again; Unity also calls
    /// Reset when the component is reset in the editor.
    /// </summary>
    public void Reset()
    {
        mCenterScale = 1f;
        UpdateCenter();
    }
}
