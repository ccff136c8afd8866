// Stand-in for NGUI's UIDragScrollView (NGUI not available here): hands the press, drag and scroll messages its object
// gets (sent by code: there is no pointer) on to its scroll view, found in the parents on Start when none is set.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	Transform mTrans;
	UIScrollView mScroll;
	bool mAutoFind;
	bool mStarted;
	[System.NonSerialized] bool mPressed;

	void OnEnable()
	{
		mTrans = transform;
		if (mStarted && (mAutoFind || mScroll == null)) FindScrollView();
	}

	void Start()
	{
		mStarted = true;
		FindScrollView();
	}

	void FindScrollView()
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(mTrans);
		if (scrollView == null || (mAutoFind && sv != scrollView))
		{
			scrollView = sv;
			mAutoFind = true;
		}
		else if (scrollView == sv)
		{
			mAutoFind = true;
		}
		mScroll = scrollView;
	}

	void OnDisable()
	{
		if (mPressed && scrollView != null)
		{
			scrollView.Press(false);
			scrollView = null;
		}
	}

	void OnPress(bool pressed)
	{
		mPressed = pressed;
		if (mAutoFind && mScroll != scrollView)
		{
			mScroll = scrollView;
			mAutoFind = false;
		}

		if (scrollView && enabled && NGUITools.GetActive(gameObject))
		{
			scrollView.Press(pressed);
			if (!pressed && mAutoFind)
			{
				scrollView = NGUITools.FindInParents<UIScrollView>(mTrans);
				mScroll = scrollView;
			}
		}
	}

	void OnDrag(Vector2 delta)
	{
		if (scrollView && NGUITools.GetActive(this)) scrollView.Drag();
	}

	void OnScroll(float delta)
	{
		if (scrollView && NGUITools.GetActive(this)) scrollView.Scroll(delta);
	}
}
