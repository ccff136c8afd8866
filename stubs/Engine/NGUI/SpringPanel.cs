// Stand-in for NGUI's SpringPanel (NGUI not available here): springs a panel's transform towards a target position frame
// by frame on the engine loop (unscaled time, as NGUI's RealTime), moving the clip offset against it as a scroll view
// does; on arrival it disables itself and calls onFinished (with SpringPanel.current set to it meanwhile).
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class SpringPanel : MonoBehaviour
{
	/// <summary>The spring whose onFinished is running, null otherwise.</summary>
	public static SpringPanel current;

	public delegate void OnFinished();

	/// <summary>Local position to reach.</summary>
	public Vector3 target = Vector3.zero;

	/// <summary>Higher is faster.</summary>
	public float strength = 10f;

	public OnFinished onFinished;

	UIPanel mPanel;
	Transform mTrans;
	UIScrollView mDrag;

	void Start()
	{
		mPanel = GetComponent<UIPanel>();
		mDrag = GetComponent<UIScrollView>();
		mTrans = transform;
	}

	void Update()
	{
		AdvanceTowardsPosition();
	}

	/// <summary>One step of the spring; within 0.1 of the target it lands on it and finishes.</summary>
	protected virtual void AdvanceTowardsPosition()
	{
		if (mTrans == null) Start();
		float delta = Time.unscaledDeltaTime;

		bool trigger = false;
		Vector3 before = mTrans.localPosition;
		Vector3 after = NGUIMath.SpringLerp(before, target, strength, delta);

		if ((after - target).sqrMagnitude < 0.01f)
		{
			after = target;
			enabled = false;
			trigger = true;
		}
		mTrans.localPosition = after;

		Vector3 offset = after - before;
		Vector2 cr = mPanel.clipOffset;
		cr.x -= offset.x;
		cr.y -= offset.y;
		mPanel.clipOffset = cr;

		if (mDrag != null) mDrag.UpdateScrollbars(false);

		if (trigger && onFinished != null)
		{
			current = this;
			onFinished();
			current = null;
		}
	}

	/// <summary>Starts (or retargets) the spring on <paramref name="go"/>, which must hold a UIPanel; onFinished is cleared.</summary>
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}
