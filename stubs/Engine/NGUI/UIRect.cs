// Stand-in for NGUI's UIRect (NGUI not available here): the base of widgets and panels: cached object and transform,
// the parent rect, alpha and the lifecycle NGUI builds on (Start runs OnInit and OnStart, a later OnEnable runs OnInit
// again, Update runs OnUpdate). Anchors are kept as data only: nothing resizes a rect to its anchor targets.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	/// <summary>Where one side of a rect is anchored: a target, a 0..1 point along it and a pixel offset.</summary>
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }
	}

	public enum AnchorUpdate
	{
		OnEnable,
		OnUpdate,
		OnStart
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint(1f);
	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

	/// <summary>The alpha it is drawn with: its own times its parents'; brought up to date by CalculateFinalAlpha.</summary>
	[NonSerialized] public float finalAlpha = 1f;

	protected GameObject mGo;
	protected Transform mTrans;
	[NonSerialized] protected bool mChanged = true;
	[NonSerialized] protected bool mStarted;

	public GameObject cachedGameObject
	{
		get
		{
			if (mGo == null) mGo = gameObject;
			return mGo;
		}
	}

	public Transform cachedTransform
	{
		get
		{
			if (mTrans == null) mTrans = transform;
			return mTrans;
		}
	}

	/// <summary>The nearest rect above this one (a widget or a panel), or null.</summary>
	public UIRect parent { get { return NGUITools.FindInParents<UIRect>(cachedTransform.parent); } }

	/// <summary>Would move the rect to its anchors; anchors are not applied here, so it leaves the rect as it is.</summary>
	public void ResetAndUpdateAnchors() { }

	public abstract float alpha { get; set; }

	/// <summary>Computes and stores <see cref="finalAlpha"/>.</summary>
	public abstract float CalculateFinalAlpha(int frameID);

	public abstract Vector3[] localCorners { get; }
	public abstract Vector3[] worldCorners { get; }

	public virtual void Invalidate(bool includeChildren) { mChanged = true; }

	/// <summary>Called when the rect may have been moved to another parent.</summary>
	public virtual void ParentHasChanged() { }

	protected virtual void Awake()
	{
		mStarted = false;
		mGo = gameObject;
		mTrans = transform;
	}

	protected virtual void OnEnable()
	{
		if (mStarted) OnInit();
	}

	protected virtual void OnInit() { mChanged = true; }

	protected virtual void OnDisable() { }

	protected void Start()
	{
		mStarted = true;
		OnInit();
		OnStart();
	}

	public void Update()
	{
		OnUpdate();
	}

	protected abstract void OnStart();

	protected virtual void OnUpdate() { }
}
