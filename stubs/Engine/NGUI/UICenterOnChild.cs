// Stand-in for NGUI's UICenterOnChild (NGUI not available here): on the content object of a scroll view, centers the
// active child nearest to the panel's centre (allowing for the view's momentum) by springing the panel to it, then calls
// onCenter with that child; onFinished goes to the spring. With nextPageThreshold set and a touch in progress, a drag
// past the threshold moves to the neighbouring child.
using System.Collections.Generic;
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public float springStrength = 8f;

	/// <summary>Drag distance past which a release moves one child on; 0 means always the nearest.</summary>
	public float nextPageThreshold;

	public SpringPanel.OnFinished onFinished;
	public OnCenterCallback onCenter;

	UIScrollView mScrollView;
	GameObject mCenteredObject;

	/// <summary>The child centered last, or null.</summary>
	public GameObject centeredObject { get { return mCenteredObject; } }

	void Start()
	{
		Recenter();
	}

	void OnEnable()
	{
		if (mScrollView)
		{
			mScrollView.centerOnChild = this;
			Recenter();
		}
	}

	void OnDisable()
	{
		if (mScrollView) mScrollView.centerOnChild = null;
	}

	void OnDragFinished()
	{
		if (enabled) Recenter();
	}

	/// <summary>Centers the nearest active child (of the UIGrid's sorted list when there is a grid here).</summary>
	public void Recenter()
	{
		if (mScrollView == null)
		{
			mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
			if (mScrollView == null)
			{
				Debug.LogWarning(GetType() + " requires " + typeof(UIScrollView) + " on a parent object in order to work", this);
				enabled = false;
				return;
			}
			mScrollView.centerOnChild = this;
			mScrollView.onDragFinished += OnDragFinished;
		}
		if (mScrollView.panel == null) return;

		Transform trans = transform;
		if (trans.childCount == 0) return;

		Vector3[] corners = mScrollView.panel.worldCorners;
		Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;

		Vector3 momentum = mScrollView.currentMomentum * mScrollView.momentumAmount;
		Vector3 moveDelta = NGUIMath.SpringDampen(ref momentum, 9f, 2f);
		Vector3 pickingPoint = panelCenter - moveDelta * 0.01f;

		float min = float.MaxValue;
		Transform closest = null;
		int index = 0;
		int ignoredIndex = 0;

		UIGrid grid = GetComponent<UIGrid>();
		List<Transform> list = null;
		if (grid != null)
		{
			list = grid.GetChildList();
			for (int i = 0, imax = list.Count, ii = 0; i < imax; ++i)
			{
				Transform t = list[i];
				if (!t.gameObject.activeInHierarchy) continue;
				float sqrDist = (t.position - pickingPoint).sqrMagnitude;
				if (sqrDist < min)
				{
					min = sqrDist;
					closest = t;
					index = i;
					ignoredIndex = ii;
				}
				++ii;
			}
		}
		else
		{
			for (int i = 0, imax = trans.childCount, ii = 0; i < imax; ++i)
			{
				Transform t = trans.GetChild(i);
				if (!t.gameObject.activeInHierarchy) continue;
				float sqrDist = (t.position - pickingPoint).sqrMagnitude;
				if (sqrDist < min)
				{
					min = sqrDist;
					closest = t;
					index = i;
					ignoredIndex = ii;
				}
				++ii;
			}
		}

		if (nextPageThreshold > 0f && UICamera.currentTouch != null && closest != null)
		{
			if (mCenteredObject != null && mCenteredObject.transform == (list != null ? list[index] : trans.GetChild(index)))
			{
				Vector3 totalDelta = UICamera.currentTouch.totalDelta;
				totalDelta = transform.rotation * totalDelta;

				float delta;
				switch (mScrollView.movement)
				{
					case UIScrollView.Movement.Horizontal:
						delta = totalDelta.x;
						break;
					case UIScrollView.Movement.Vertical:
						delta = totalDelta.y;
						break;
					default:
						delta = totalDelta.magnitude;
						break;
				}

				if (delta > nextPageThreshold)
				{
					if (list != null)
					{
						if (ignoredIndex > 0) closest = list[ignoredIndex - 1];
						else closest = list[0];
					}
					else if (ignoredIndex > 0) closest = trans.GetChild(ignoredIndex - 1);
					else closest = trans.GetChild(0);
				}
				else if (delta < -nextPageThreshold)
				{
					if (list != null)
					{
						if (ignoredIndex < list.Count - 1) closest = list[ignoredIndex + 1];
						else closest = list[list.Count - 1];
					}
					else if (ignoredIndex < trans.childCount - 1) closest = trans.GetChild(ignoredIndex + 1);
					else closest = trans.GetChild(trans.childCount - 1);
				}
			}
		}

		CenterOn(closest, panelCenter);
	}

	void CenterOn(Transform target, Vector3 panelCenter)
	{
		if (target != null && mScrollView != null && mScrollView.panel != null)
		{
			Transform panelTrans = mScrollView.panel.cachedTransform;
			mCenteredObject = target.gameObject;

			Vector3 cp = panelTrans.InverseTransformPoint(target.position);
			Vector3 cc = panelTrans.InverseTransformPoint(panelCenter);
			Vector3 localOffset = cp - cc;

			if (!mScrollView.canMoveHorizontally) localOffset.x = 0f;
			if (!mScrollView.canMoveVertically) localOffset.y = 0f;
			localOffset.z = 0f;

			SpringPanel.Begin(mScrollView.panel.cachedGameObject, panelTrans.localPosition - localOffset, springStrength).onFinished = onFinished;
		}
		else
		{
			mCenteredObject = null;
		}

		if (onCenter != null) onCenter(mCenteredObject);
	}

	/// <summary>Springs the scroll view so that <paramref name="target"/> is in the middle of the panel.</summary>
	public void CenterOn(Transform target)
	{
		if (mScrollView != null && mScrollView.panel != null)
		{
			Vector3[] corners = mScrollView.panel.worldCorners;
			Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;
			CenterOn(target, panelCenter);
		}
	}
}
