// Stand-in for NGUI's UIDrawCall (NGUI not available here): nothing is drawn, so no draw call is ever made and every
// widget's drawCall stays null; the type holds the clipping modes, the render callback and the sorting values a draw
// call would report.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping
	{
		None = 0,
		TextureMask = 1,
		SoftClip = 3,
		ConstrainButDontClip = 4
	}

	public delegate void OnRenderCallback(Material mat);

	[System.NonSerialized] int mRenderQueue = 3000;
	[System.NonSerialized] int mSortingOrder;

	/// <summary>The render queue the draw call's material would take.</summary>
	public int renderQueue
	{
		get { return mRenderQueue; }
		set { mRenderQueue = value; }
	}

	/// <summary>The renderer's sorting order (the panel's, when the panel sets one).</summary>
	public int sortingOrder
	{
		get { return mSortingOrder; }
		set { mSortingOrder = value; }
	}
}
