// Stand-in for NGUI's UIFont, the bitmap font (NGUI not available here): keeps its material and default size; no glyph
// is read and nothing is drawn.
using UnityEngine;

public class UIFont : MonoBehaviour
{
	[HideInInspector] [SerializeField] Material mMat;
	[HideInInspector] [SerializeField] int mDefaultSize = 16;

	public Material material
	{
		get { return mMat; }
		set { mMat = value; }
	}

	/// <summary>The size labels on this font take by default.</summary>
	public int defaultSize
	{
		get { return mDefaultSize; }
		set { mDefaultSize = value; }
	}
}
