// Stand-in for NGUI's UILabel (NGUI not available here): keeps its text, font, size, style, colours, spacing, overflow
// and effect settings as NGUI keeps them; processedText is the text after the case modifier (no glyphs are measured, so
// no line is wrapped and the label never resizes itself). Nothing is drawn.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
		Outline8
	}

	public enum Overflow
	{
		ShrinkContent,
		ClampContent,
		ResizeHeight,
		ResizeFreely
	}

	public enum Modifier
	{
		None,
		ToUppercase,
		ToLowercase,
		Custom = 255
	}

	public delegate string ModifierFunc(string s);

	[HideInInspector] [SerializeField] Font mTrueTypeFont;
	[HideInInspector] [SerializeField] UIFont mFont;
	[HideInInspector] [SerializeField] string mText = "";
	[HideInInspector] [SerializeField] int mFontSize = 16;
	[HideInInspector] [SerializeField] FontStyle mFontStyle = FontStyle.Normal;
	[HideInInspector] [SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
	[HideInInspector] [SerializeField] bool mEncoding = true;
	[HideInInspector] [SerializeField] int mMaxLineCount;
	[HideInInspector] [SerializeField] Effect mEffectStyle = Effect.None;
	[HideInInspector] [SerializeField] Color mEffectColor = Color.black;
	[HideInInspector] [SerializeField] NGUIText.SymbolStyle mSymbols = NGUIText.SymbolStyle.Normal;
	[HideInInspector] [SerializeField] Vector2 mEffectDistance = Vector2.one;
	[HideInInspector] [SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
	[HideInInspector] [SerializeField] Material mMaterial;
	[HideInInspector] [SerializeField] bool mApplyGradient;
	[HideInInspector] [SerializeField] Color mGradientTop = Color.white;
	[HideInInspector] [SerializeField] Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f);
	[HideInInspector] [SerializeField] int mSpacingX;
	[HideInInspector] [SerializeField] int mSpacingY;
	[HideInInspector] [SerializeField] bool mUseFloatSpacing;
	[HideInInspector] [SerializeField] float mFloatSpacingX;
	[HideInInspector] [SerializeField] float mFloatSpacingY;
	[HideInInspector] [SerializeField] bool mOverflowEllipsis;
	[HideInInspector] [SerializeField] int mOverflowWidth;
	[HideInInspector] [SerializeField] Modifier mModifier = Modifier.None;

	/// <summary>Turns the text into the printed text when <see cref="modifier"/> is Custom.</summary>
	public ModifierFunc customModifier;

	// --- text ------------------------------------------------------------------------------------

	/// <summary>The label's text; null becomes "".</summary>
	public string text
	{
		get { return mText; }
		set
		{
			if (mText == value) return;
			if (string.IsNullOrEmpty(value))
			{
				if (string.IsNullOrEmpty(mText)) return;
				mText = "";
			}
			else
			{
				mText = value;
			}
			MarkAsChanged();
			if (autoResizeBoxCollider) ResizeCollider();
		}
	}

	/// <summary>The text as it would be printed: after the case modifier (no wrapping or shrinking is done here).</summary>
	public string processedText
	{
		get
		{
			string s = mText ?? "";
			switch (mModifier)
			{
				case Modifier.ToUppercase: return s.ToUpperInvariant();
				case Modifier.ToLowercase: return s.ToLowerInvariant();
				case Modifier.Custom: return customModifier != null ? customModifier(s) : s;
				default: return s;
			}
		}
	}

	public Modifier modifier
	{
		get { return mModifier; }
		set
		{
			if (mModifier != value)
			{
				mModifier = value;
				MarkAsChanged();
			}
		}
	}

	// --- font ------------------------------------------------------------------------------------

	/// <summary>Its own material if set, otherwise the bitmap font's.</summary>
	public override Material material
	{
		get
		{
			if (mMaterial != null) return mMaterial;
			if (mFont != null) return mFont.material;
			return null;
		}
		set
		{
			if (mMaterial != value)
			{
				RemoveFromPanel();
				mMaterial = value;
				MarkAsChanged();
			}
		}
	}

	/// <summary>The bitmap font; setting it clears the dynamic font.</summary>
	public UIFont bitmapFont
	{
		get { return mFont; }
		set
		{
			if (mFont != value)
			{
				RemoveFromPanel();
				mFont = value;
				if (value != null) mTrueTypeFont = null;
				MarkAsChanged();
			}
		}
	}

	/// <summary>The dynamic font; setting it clears the bitmap font.</summary>
	public Font trueTypeFont
	{
		get { return mTrueTypeFont; }
		set
		{
			if (mTrueTypeFont != value)
			{
				RemoveFromPanel();
				mTrueTypeFont = value;
				if (value != null) mFont = null;
				MarkAsChanged();
			}
		}
	}

	/// <summary>Font size in pixels, 0..256.</summary>
	public int fontSize
	{
		get { return mFontSize; }
		set
		{
			value = Mathf.Clamp(value, 0, 256);
			if (mFontSize != value)
			{
				mFontSize = value;
				MarkAsChanged();
			}
		}
	}

	public FontStyle fontStyle
	{
		get { return mFontStyle; }
		set
		{
			if (mFontStyle != value)
			{
				mFontStyle = value;
				MarkAsChanged();
			}
		}
	}

	public NGUIText.Alignment alignment
	{
		get { return mAlignment; }
		set
		{
			if (mAlignment != value)
			{
				mAlignment = value;
				MarkAsChanged();
			}
		}
	}

	// --- colours and effects -----------------------------------------------------------------------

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

	public Effect effectStyle
	{
		get { return mEffectStyle; }
		set
		{
			if (mEffectStyle != value)
			{
				mEffectStyle = value;
				MarkAsChanged();
			}
		}
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set
		{
			if (mEffectColor != value)
			{
				mEffectColor = value;
				if (mEffectStyle != Effect.None) MarkAsChanged();
			}
		}
	}

	public Vector2 effectDistance
	{
		get { return mEffectDistance; }
		set
		{
			if (mEffectDistance != value)
			{
				mEffectDistance = value;
				MarkAsChanged();
			}
		}
	}

	// --- spacing and layout ----------------------------------------------------------------------

	public int spacingX
	{
		get { return mSpacingX; }
		set
		{
			if (mSpacingX != value)
			{
				mSpacingX = value;
				MarkAsChanged();
			}
		}
	}

	public int spacingY
	{
		get { return mSpacingY; }
		set
		{
			if (mSpacingY != value)
			{
				mSpacingY = value;
				MarkAsChanged();
			}
		}
	}

	public bool useFloatSpacing
	{
		get { return mUseFloatSpacing; }
		set
		{
			if (mUseFloatSpacing != value)
			{
				mUseFloatSpacing = value;
				MarkAsChanged();
			}
		}
	}

	public float floatSpacingX
	{
		get { return mFloatSpacingX; }
		set
		{
			if (!Mathf.Approximately(mFloatSpacingX, value))
			{
				mFloatSpacingX = value;
				MarkAsChanged();
			}
		}
	}

	public float floatSpacingY
	{
		get { return mFloatSpacingY; }
		set
		{
			if (!Mathf.Approximately(mFloatSpacingY, value))
			{
				mFloatSpacingY = value;
				MarkAsChanged();
			}
		}
	}

	/// <summary>Whether an overflowing clamped text ends in "...".</summary>
	public bool overflowEllipsis
	{
		get { return mOverflowEllipsis; }
		set
		{
			if (mOverflowEllipsis != value)
			{
				mOverflowEllipsis = value;
				MarkAsChanged();
			}
		}
	}

	public int overflowWidth
	{
		get { return mOverflowWidth; }
		set
		{
			if (value < 0) value = 0;
			if (mOverflowWidth != value)
			{
				mOverflowWidth = value;
				MarkAsChanged();
			}
		}
	}

	/// <summary>Whether [colour] and [b] style codes in the text are understood.</summary>
	public bool supportEncoding
	{
		get { return mEncoding; }
		set
		{
			if (mEncoding != value)
			{
				mEncoding = value;
				MarkAsChanged();
			}
		}
	}

	public NGUIText.SymbolStyle symbolStyle
	{
		get { return mSymbols; }
		set
		{
			if (mSymbols != value)
			{
				mSymbols = value;
				MarkAsChanged();
			}
		}
	}

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set
		{
			if (mOverflow != value)
			{
				mOverflow = value;
				MarkAsChanged();
			}
		}
	}

	/// <summary>False means one line only (maxLineCount 1); true lifts the limit (maxLineCount 0).</summary>
	public bool multiLine
	{
		get { return mMaxLineCount != 1; }
		set
		{
			if ((mMaxLineCount != 1) != value)
			{
				mMaxLineCount = value ? 0 : 1;
				MarkAsChanged();
			}
		}
	}

	/// <summary>The most lines the text may take; 0 is no limit.</summary>
	public int maxLineCount
	{
		get { return mMaxLineCount; }
		set
		{
			if (mMaxLineCount != value)
			{
				mMaxLineCount = Mathf.Max(value, 0);
				MarkAsChanged();
			}
		}
	}
}
