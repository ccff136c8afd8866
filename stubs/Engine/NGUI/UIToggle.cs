// Stand-in for NGUI's UIToggle (NGUI not available here): an on/off value; once started, a change runs onChange (with
// UIToggle.current set), turns the other toggles of the same group off and shows on the active sprite's alpha (faded
// with a TweenAlpha unless instantTween). Before Start the value is only remembered (startsActive). A click (the
// OnClick message, from code) flips it when the object has an enabled collider, as in NGUI.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
	/// <summary>The enabled toggles.</summary>
	public static List<UIToggle> list = new List<UIToggle>();

	/// <summary>The toggle whose onChange is running, null otherwise.</summary>
	public static UIToggle current;

	/// <summary>Toggles with the same non-zero group act as radio buttons.</summary>
	public int group;

	/// <summary>Shown (alpha 1) when on, hidden (alpha 0) when off, or the other way round with invertSpriteState.</summary>
	public UIWidget activeSprite;

	public bool invertSpriteState;
	public bool startsActive;
	public bool instantTween;

	/// <summary>Whether a grouped toggle may be switched off with none of its group on.</summary>
	public bool optionCanBeNone;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[System.NonSerialized] bool mIsActive = true;
	[System.NonSerialized] bool mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || optionCanBeNone) Set(value);
		}
	}

	/// <summary>Whether the toggle has an enabled collider: as in NGUI, clicks reach only a toggle that has one.</summary>
	public bool isColliderEnabled
	{
		get
		{
			var c = GetComponent<Collider>();
			return c != null && c.enabled;
		}
	}

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	public void Start()
	{
		if (mStarted) return;
		mIsActive = !startsActive;
		mStarted = true;
		bool instant = instantTween;
		instantTween = true;
		Set(startsActive);
		instantTween = instant;
	}

	void OnClick()
	{
		if (enabled && isColliderEnabled && UICamera.currentTouchID != -2) value = !value;
	}

	/// <summary>Sets the state; a change runs onChange when <paramref name="notify"/> (and no other toggle's onChange is running).</summary>
	public void Set(bool state, bool notify = true)
	{
		if (!mStarted)
		{
			mIsActive = state;
			startsActive = state;
			if (activeSprite != null) activeSprite.alpha = SpriteAlpha(state);
			return;
		}
		if (mIsActive == state) return;

		if (group != 0 && state)
		{
			for (int i = 0, imax = list.Count; i < imax;)
			{
				UIToggle cb = list[i];
				if (cb != this && cb.group == group) cb.Set(false);
				if (list.Count != imax)
				{
					imax = list.Count;
					i = 0;
				}
				else ++i;
			}
		}

		mIsActive = state;

		if (activeSprite != null)
		{
			if (instantTween || !NGUITools.GetActive(this)) activeSprite.alpha = SpriteAlpha(mIsActive);
			else TweenAlpha.Begin(activeSprite.gameObject, 0.15f, SpriteAlpha(mIsActive));
		}

		if (notify && current == null)
		{
			UIToggle tog = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = tog;
		}
	}

	float SpriteAlpha(bool state) { return invertSpriteState ? (state ? 0f : 1f) : (state ? 1f : 0f); }
}
