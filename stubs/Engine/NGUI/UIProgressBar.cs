// Stand-in for NGUI's UIProgressBar (NGUI not available here): a value clamped to 0..1 (read in numberOfSteps steps
// when set); once started, a change runs onChange (with UIProgressBar.current set) and shows on the foreground widget:
// a filled sprite's fillAmount, otherwise the widget's draw region. Start runs onChange once, as NGUI does. Nothing is
// dragged: the value changes from code only.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	public enum FillDirection
	{
		LeftToRight,
		RightToLeft,
		BottomToTop,
		TopToBottom
	}

	/// <summary>The bar whose onChange is running, null otherwise.</summary>
	public static UIProgressBar current;

	[HideInInspector] [SerializeField] protected UIWidget mBG;
	[HideInInspector] [SerializeField] protected UIWidget mFG;
	[HideInInspector] [SerializeField] protected float mValue = 1f;
	[HideInInspector] [SerializeField] protected FillDirection mFill = FillDirection.LeftToRight;

	[System.NonSerialized] protected bool mStarted;

	/// <summary>How many values the bar can show (0: any); 5 gives 0, 0.25, 0.5, 0.75, 1.</summary>
	public int numberOfSteps;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	public UIWidget foregroundWidget
	{
		get { return mFG; }
		set
		{
			if (mFG != value)
			{
				mFG = value;
				ForceUpdate();
			}
		}
	}

	public UIWidget backgroundWidget
	{
		get { return mBG; }
		set
		{
			if (mBG != value)
			{
				mBG = value;
				ForceUpdate();
			}
		}
	}

	public FillDirection fillDirection
	{
		get { return mFill; }
		set
		{
			if (mFill != value)
			{
				mFill = value;
				if (mStarted) ForceUpdate();
			}
		}
	}

	/// <summary>The value, 0..1, rounded to the nearest step when numberOfSteps is above 1.</summary>
	public float value
	{
		get
		{
			if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return mValue;
		}
		set { Set(value); }
	}

	protected bool isHorizontal { get { return mFill == FillDirection.LeftToRight || mFill == FillDirection.RightToLeft; } }
	protected bool isInverted { get { return mFill == FillDirection.RightToLeft || mFill == FillDirection.TopToBottom; } }

	/// <summary>Sets the value (clamped to 0..1); once started, a change of the read value runs onChange when <paramref name="notify"/>.</summary>
	public void Set(float val, bool notify = true)
	{
		val = Mathf.Clamp01(val);
		if (mValue == val) return;

		float before = value;
		mValue = val;

		if (mStarted && before != value)
		{
			if (notify && NGUITools.GetActive(this) && EventDelegate.IsValid(onChange))
			{
				current = this;
				EventDelegate.Execute(onChange);
				current = null;
			}
			ForceUpdate();
		}
	}

	public void Start()
	{
		if (mStarted) return;
		mStarted = true;
		if (mBG != null) mBG.autoResizeBoxCollider = true;
		OnStart();
		if (current == null && onChange != null)
		{
			current = this;
			EventDelegate.Execute(onChange);
			current = null;
		}
		ForceUpdate();
	}

	protected virtual void OnStart() { }

	/// <summary>Shows the value on the foreground widget.</summary>
	public virtual void ForceUpdate()
	{
		if (mFG == null) return;
		bool turnOff = false;
		var sprite = mFG as UIBasicSprite;

		if (isHorizontal)
		{
			if (sprite != null && sprite.type == UIBasicSprite.Type.Filled)
			{
				if (sprite.fillDirection == UIBasicSprite.FillDirection.Horizontal || sprite.fillDirection == UIBasicSprite.FillDirection.Vertical)
				{
					sprite.fillDirection = UIBasicSprite.FillDirection.Horizontal;
					sprite.invert = isInverted;
				}
				sprite.fillAmount = value;
			}
			else
			{
				mFG.drawRegion = isInverted ? new Vector4(1f - value, 0f, 1f, 1f) : new Vector4(0f, 0f, value, 1f);
				mFG.enabled = true;
				turnOff = value < 0.001f;
			}
		}
		else if (sprite != null && sprite.type == UIBasicSprite.Type.Filled)
		{
			if (sprite.fillDirection == UIBasicSprite.FillDirection.Horizontal || sprite.fillDirection == UIBasicSprite.FillDirection.Vertical)
			{
				sprite.fillDirection = UIBasicSprite.FillDirection.Vertical;
				sprite.invert = isInverted;
			}
			sprite.fillAmount = value;
		}
		else
		{
			mFG.drawRegion = isInverted ? new Vector4(0f, 1f - value, 1f, 1f) : new Vector4(0f, 0f, 1f, value);
			mFG.enabled = true;
			turnOff = value < 0.001f;
		}

		if (turnOff) mFG.enabled = false;
	}
}
