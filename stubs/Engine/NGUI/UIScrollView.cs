// Stand-in for NGUI's UIScrollView (NGUI not available here): works on its panel as NGUI's does: moving the content moves
// the panel's transform one way and its clip offset the other, bounds come from the child widgets, SetDragAmount and
// ResetPosition place the content by 0..1 amounts, RestrictWithinBounds springs or snaps it back inside the clip region,
// scroll bars follow. There is no pointer: Press, Drag and Scroll act only when called (Drag moves by
// UICamera.currentTouch.delta, taken as pixels in the scroll view's space); momentum then decays on the engine loop.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
		Custom
	}

	public enum DragEffect
	{
		None,
		Momentum,
		MomentumAndSpring
	}

	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	public bool restrictWithinPanel = true;
	public bool constrainOnDrag;
	public bool disableDragIfFits;
	public bool smoothDragStart = true;
	public bool iOSDragEmulation = true;
	public float scrollWheelFactor = 0.25f;
	public float momentumAmount = 35f;
	public float dampenStrength = 9f;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;

	/// <summary>With Custom movement: how much of a drag goes to x and to y.</summary>
	public Vector2 customMovement = new Vector2(1f, 0f);

	/// <summary>Where ResetPosition puts the content: TopLeft shows its top-left corner.</summary>
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;

	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;
	public OnDragNotification onMomentumMove;
	public OnDragNotification onStoppedMoving;

	/// <summary>The UICenterOnChild below that recenters this view when it stops (it registers itself).</summary>
	[HideInInspector] public UICenterOnChild centerOnChild;

	protected Transform mTrans;
	protected UIPanel mPanel;
	protected bool mPressed;
	protected Vector3 mMomentum = Vector3.zero;
	protected float mScroll;
	protected Bounds mBounds;
	protected bool mCalculatedBounds;
	protected bool mShouldMove;
	protected bool mIgnoreCallbacks;
	protected bool mDragStarted;

	public UIPanel panel { get { return mPanel; } }

	public bool isDragging { get { return mPressed && mDragStarted; } }

	/// <summary>The child widgets' bounds in the scroll view's space; computed once until InvalidateBounds or ResetPosition.</summary>
	public virtual Bounds bounds
	{
		get
		{
			if (!mCalculatedBounds)
			{
				mCalculatedBounds = true;
				mTrans = transform;
				mBounds = NGUIMath.CalculateRelativeWidgetBounds(mTrans, mTrans);
			}
			return mBounds;
		}
	}

	public bool canMoveHorizontally
	{
		get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); }
	}

	public bool canMoveVertically
	{
		get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); }
	}

	/// <summary>Whether the content is wider than the view.</summary>
	public virtual bool shouldMoveHorizontally
	{
		get
		{
			float size = bounds.size.x;
			if (mPanel.clipping == UIDrawCall.Clipping.SoftClip) size += mPanel.clipSoftness.x * 2f;
			return Mathf.RoundToInt(size - mPanel.width) > 0;
		}
	}

	/// <summary>Whether the content is taller than the view.</summary>
	public virtual bool shouldMoveVertically
	{
		get
		{
			float size = bounds.size.y;
			if (mPanel.clipping == UIDrawCall.Clipping.SoftClip) size += mPanel.clipSoftness.y * 2f;
			return Mathf.RoundToInt(size - mPanel.height) > 0;
		}
	}

	protected virtual bool shouldMove
	{
		get
		{
			if (!disableDragIfFits) return true;
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			Vector4 clip = mPanel.finalClipRegion;
			Bounds b = bounds;
			float hx = clip.z == 0f ? Screen.width : clip.z * 0.5f;
			float hy = clip.w == 0f ? Screen.height : clip.w * 0.5f;

			if (canMoveHorizontally)
			{
				if (b.min.x + 0.001f < clip.x - hx) return true;
				if (b.max.x - 0.001f > clip.x + hx) return true;
			}
			if (canMoveVertically)
			{
				if (b.min.y + 0.001f < clip.y - hy) return true;
				if (b.max.y - 0.001f > clip.y + hy) return true;
			}
			return false;
		}
	}

	/// <summary>The momentum the content keeps moving with after a drag (world units a frame, before dampening).</summary>
	public Vector3 currentMomentum
	{
		get { return mMomentum; }
		set
		{
			mMomentum = value;
			mShouldMove = true;
		}
	}

	void Awake()
	{
		mTrans = transform;
		mPanel = GetComponent<UIPanel>();
		if (mPanel.clipping == UIDrawCall.Clipping.None) mPanel.clipping = UIDrawCall.Clipping.ConstrainButDontClip;
	}

	void Start()
	{
		if (horizontalScrollBar != null) EventDelegate.Add(horizontalScrollBar.onChange, OnScrollBar);
		if (verticalScrollBar != null) EventDelegate.Add(verticalScrollBar.onChange, OnScrollBar);
	}

	void OnDisable()
	{
		mPressed = false;
	}

	// --- placement ---------------------------------------------------------------------------------

	public bool RestrictWithinBounds(bool instant) { return RestrictWithinBounds(instant, true, true); }

	/// <summary>
	/// Brings the content back inside the clip region along the allowed axes: at once when <paramref name="instant"/>
	/// (or without the spring effect), otherwise with a SpringPanel. False when it was inside already.
	/// </summary>
	public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
	{
		if (mPanel == null) return false;

		Bounds b = bounds;
		Vector3 constraint = mPanel.CalculateConstrainOffset(b.min, b.max);
		if (!horizontal) constraint.x = 0f;
		if (!vertical) constraint.y = 0f;

		if (constraint.sqrMagnitude > 0.1f)
		{
			if (!instant && dragEffect == DragEffect.MomentumAndSpring)
			{
				Vector3 pos = mTrans.localPosition + constraint;
				pos.x = Mathf.Round(pos.x);
				pos.y = Mathf.Round(pos.y);
				SpringPanel.Begin(mPanel.gameObject, pos, 8f);
			}
			else
			{
				MoveRelative(constraint);
				if (Mathf.Abs(constraint.x) > 0.01f) mMomentum.x = 0f;
				if (Mathf.Abs(constraint.y) > 0.01f) mMomentum.y = 0f;
				if (Mathf.Abs(constraint.z) > 0.01f) mMomentum.z = 0f;
				mScroll = 0f;
			}
			return true;
		}
		return false;
	}

	/// <summary>Stops a SpringPanel moving this view.</summary>
	public void DisableSpring()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
	}

	public void UpdateScrollbars() { UpdateScrollbars(true); }

	/// <summary>Sets the scroll bars' values from where the content is in the view.</summary>
	public virtual void UpdateScrollbars(bool recalculateBounds)
	{
		if (mPanel == null) return;

		if (horizontalScrollBar != null || verticalScrollBar != null)
		{
			if (recalculateBounds)
			{
				mCalculatedBounds = false;
				mShouldMove = shouldMove;
			}

			Bounds b = bounds;
			Vector2 bmin = b.min;
			Vector2 bmax = b.max;

			if (horizontalScrollBar != null && bmax.x > bmin.x)
			{
				Vector4 clip = mPanel.finalClipRegion;
				int intViewSize = Mathf.RoundToInt(clip.z);
				if ((intViewSize & 1) != 0) intViewSize -= 1;
				float halfViewSize = Mathf.Round(intViewSize * 0.5f);
				if (mPanel.clipping == UIDrawCall.Clipping.SoftClip) halfViewSize -= mPanel.clipSoftness.x;

				float contentSize = bmax.x - bmin.x;
				float viewSize = halfViewSize * 2f;
				float contentMin = clip.x - halfViewSize - bmin.x;
				float contentMax = bmax.x - (clip.x + halfViewSize);
				UpdateScrollbars(horizontalScrollBar, contentMin, contentMax, contentSize, viewSize, false);
			}

			if (verticalScrollBar != null && bmax.y > bmin.y)
			{
				Vector4 clip = mPanel.finalClipRegion;
				int intViewSize = Mathf.RoundToInt(clip.w);
				if ((intViewSize & 1) != 0) intViewSize -= 1;
				float halfViewSize = Mathf.Round(intViewSize * 0.5f);
				if (mPanel.clipping == UIDrawCall.Clipping.SoftClip) halfViewSize -= mPanel.clipSoftness.y;

				float contentSize = bmax.y - bmin.y;
				float viewSize = halfViewSize * 2f;
				float contentMin = clip.y - halfViewSize - bmin.y;
				float contentMax = bmax.y - (clip.y + halfViewSize);
				UpdateScrollbars(verticalScrollBar, contentMin, contentMax, contentSize, viewSize, true);
			}
		}
		else if (recalculateBounds)
		{
			mCalculatedBounds = false;
		}
	}

	protected void UpdateScrollbars(UIProgressBar slider, float contentMin, float contentMax, float contentSize, float viewSize, bool inverted)
	{
		if (slider == null) return;

		mIgnoreCallbacks = true;
		float contentPadding;
		if (viewSize < contentSize)
		{
			contentMin = Mathf.Clamp01(contentMin / contentSize);
			contentMax = Mathf.Clamp01(contentMax / contentSize);
		}
		else
		{
			contentMin = Mathf.Clamp01(-contentMin / contentSize);
			contentMax = Mathf.Clamp01(-contentMax / contentSize);
		}
		contentPadding = contentMin + contentMax;
		slider.value = inverted
			? (contentPadding > 0.001f ? 1f - contentMin / contentPadding : 0f)
			: (contentPadding > 0.001f ? contentMin / contentPadding : 1f);
		mIgnoreCallbacks = false;
	}

	/// <summary>
	/// Places the content by 0..1 amounts along each allowed axis (0, 0: left and top edges in view; 1, 1: right and
	/// bottom). With <paramref name="updateScrollbars"/> only the clip region moves (and the scroll bars follow); without,
	/// the transform moves with it.
	/// </summary>
	public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		if (mPanel == null) mPanel = GetComponent<UIPanel>();
		DisableSpring();

		Bounds b = bounds;
		if (b.min.x == b.max.x || b.min.y == b.max.y) return;

		Vector4 clip = mPanel.finalClipRegion;
		float hx = clip.z * 0.5f;
		float hy = clip.w * 0.5f;
		float left = b.min.x + hx;
		float right = b.max.x - hx;
		float bottom = b.min.y + hy;
		float top = b.max.y - hy;

		if (mPanel.clipping == UIDrawCall.Clipping.SoftClip)
		{
			left -= mPanel.clipSoftness.x;
			right += mPanel.clipSoftness.x;
			bottom -= mPanel.clipSoftness.y;
			top += mPanel.clipSoftness.y;
		}

		float ox = Mathf.Lerp(left, right, x);
		float oy = Mathf.Lerp(top, bottom, y);

		if (!updateScrollbars)
		{
			Vector3 pos = mTrans.localPosition;
			if (canMoveHorizontally) pos.x += clip.x - ox;
			if (canMoveVertically) pos.y += clip.y - oy;
			mTrans.localPosition = pos;
		}

		if (canMoveHorizontally) clip.x = ox;
		if (canMoveVertically) clip.y = oy;

		Vector4 cr = mPanel.baseClipRegion;
		mPanel.clipOffset = new Vector2(clip.x - cr.x, clip.y - cr.y);

		if (updateScrollbars) UpdateScrollbars(true);
	}

	/// <summary>Makes the next read of <see cref="bounds"/> measure the widgets again.</summary>
	public void InvalidateBounds() { mCalculatedBounds = false; }

	/// <summary>Measures the content again and shows it from its content pivot (top-left by default).</summary>
	public void ResetPosition()
	{
		if (!NGUITools.GetActive(this)) return;
		mCalculatedBounds = false;
		Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
		SetDragAmount(pv.x, 1f - pv.y, false);
		SetDragAmount(pv.x, 1f - pv.y, true);
	}

	/// <summary>Places the content where the scroll bars say (after the clip region changed).</summary>
	public void UpdatePosition()
	{
		if (!mIgnoreCallbacks && (horizontalScrollBar != null || verticalScrollBar != null))
		{
			mIgnoreCallbacks = true;
			mCalculatedBounds = false;
			Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
			float x = horizontalScrollBar != null ? horizontalScrollBar.value : pv.x;
			float y = verticalScrollBar != null ? verticalScrollBar.value : 1f - pv.y;
			SetDragAmount(x, y, false);
			UpdateScrollbars(true);
			mIgnoreCallbacks = false;
		}
	}

	/// <summary>Follows a scroll bar moved by someone else.</summary>
	public void OnScrollBar()
	{
		if (mIgnoreCallbacks) return;
		mIgnoreCallbacks = true;
		float x = horizontalScrollBar != null ? horizontalScrollBar.value : 0f;
		float y = verticalScrollBar != null ? verticalScrollBar.value : 0f;
		SetDragAmount(x, y, false);
		mIgnoreCallbacks = false;
	}

	/// <summary>Moves the content by <paramref name="relative"/> (the panel's transform by it, the clip offset against it).</summary>
	public virtual void MoveRelative(Vector3 relative)
	{
		mTrans.localPosition += relative;
		Vector2 co = mPanel.clipOffset;
		co.x -= relative.x;
		co.y -= relative.y;
		mPanel.clipOffset = co;
		UpdateScrollbars(false);
	}

	/// <summary>Moves the content by a world-space offset.</summary>
	public void MoveAbsolute(Vector3 absolute)
	{
		Vector3 a = mTrans.InverseTransformPoint(absolute);
		Vector3 b = mTrans.InverseTransformPoint(Vector3.zero);
		MoveRelative(a - b);
	}

	// --- pointer, from code only -------------------------------------------------------------------

	/// <summary>
	/// A press (when the content can move) clears the momentum, stops the spring and rounds the placement to whole pixels;
	/// a release recenters through the UICenterOnChild, or restricts the content within bounds, and ends the drag
	/// (onDragFinished, then onStoppedMoving when nothing moves on).
	/// </summary>
	public void Press(bool pressed)
	{
		if (mPressed == pressed) return;
		if (mPanel == null) mPanel = GetComponent<UIPanel>();
		if (smoothDragStart && pressed) mDragStarted = false;
		if (!enabled || !NGUITools.GetActive(gameObject)) return;

		mCalculatedBounds = false;
		mShouldMove = shouldMove;
		if (!mShouldMove) return;
		mPressed = pressed;

		if (pressed)
		{
			mMomentum = Vector3.zero;
			mScroll = 0f;
			DisableSpring();

			Vector2 co = mPanel.clipOffset;
			co.x = Mathf.Round(co.x);
			co.y = Mathf.Round(co.y);
			mPanel.clipOffset = co;

			Vector3 v = mTrans.localPosition;
			v.x = Mathf.Round(v.x);
			v.y = Mathf.Round(v.y);
			mTrans.localPosition = v;

			if (!smoothDragStart)
			{
				mDragStarted = true;
				if (onDragStarted != null) onDragStarted();
			}
		}
		else if (centerOnChild)
		{
			if (mDragStarted && onDragFinished != null) onDragFinished();
			centerOnChild.Recenter();
		}
		else
		{
			if (restrictWithinPanel && mPanel.clipping != UIDrawCall.Clipping.None)
				RestrictWithinBounds(dragEffect == DragEffect.None, canMoveHorizontally, canMoveVertically);
			if (mDragStarted && onDragFinished != null) onDragFinished();
			if (!mShouldMove && onStoppedMoving != null) onStoppedMoving();
		}
	}

	/// <summary>
	/// While pressed, moves the content by UICamera.currentTouch.delta (pixels in this view's space) along the allowed
	/// axes and builds momentum; the first drag calls onDragStarted. Past the edge (iOS drag emulation) it moves half as
	/// far. Nothing happens without a current touch.
	/// </summary>
	public void Drag()
	{
		if (!mPressed || UICamera.currentTouch == null) return;
		if (!enabled || !NGUITools.GetActive(gameObject) || !mShouldMove) return;

		if (smoothDragStart && !mDragStarted)
		{
			mDragStarted = true;
			if (onDragStarted != null) onDragStarted();
		}

		Vector3 offset = UICamera.currentTouch.delta;
		if (movement == Movement.Horizontal)
		{
			offset.y = 0f;
			offset.z = 0f;
		}
		else if (movement == Movement.Vertical)
		{
			offset.x = 0f;
			offset.z = 0f;
		}
		else if (movement == Movement.Unrestricted)
		{
			offset.z = 0f;
		}
		else
		{
			offset = Vector3.Scale(offset, customMovement);
		}
		offset = mTrans.TransformVector(offset);

		if (dragEffect == DragEffect.None) mMomentum = Vector3.zero;
		else mMomentum = Vector3.Lerp(mMomentum, mMomentum + offset * (0.01f * momentumAmount), 0.67f);

		if (!iOSDragEmulation || dragEffect != DragEffect.MomentumAndSpring)
		{
			MoveAbsolute(offset);
		}
		else
		{
			Vector3 constraint = mPanel.CalculateConstrainOffset(bounds.min, bounds.max);
			if (movement == Movement.Horizontal)
			{
				constraint.y = 0f;
			}
			else if (movement == Movement.Vertical)
			{
				constraint.x = 0f;
			}
			else if (movement == Movement.Custom)
			{
				constraint.x *= customMovement.x;
				constraint.y *= customMovement.y;
			}

			if (constraint.magnitude > 1f)
			{
				MoveAbsolute(offset * 0.5f);
				mMomentum *= 0.5f;
			}
			else
			{
				MoveAbsolute(offset);
			}
		}

		if (constrainOnDrag && restrictWithinPanel && mPanel.clipping != UIDrawCall.Clipping.None && dragEffect != DragEffect.MomentumAndSpring)
			RestrictWithinBounds(true, canMoveHorizontally, canMoveVertically);
	}

	/// <summary>A scroll wheel turn: adds to the scroll that moves the content on the following frames.</summary>
	public void Scroll(float delta)
	{
		if (enabled && NGUITools.GetActive(gameObject) && scrollWheelFactor != 0f)
		{
			DisableSpring();
			mShouldMove |= shouldMove;
			if (Mathf.Sign(mScroll) != Mathf.Sign(delta)) mScroll = 0f;
			mScroll += delta * scrollWheelFactor;
		}
	}

	/// <summary>Momentum and scroll decay frame by frame; when they have died out, onStoppedMoving is called.</summary>
	void LateUpdate()
	{
		if (!mShouldMove) return;
		float delta = Time.unscaledDeltaTime;

		if (!mPressed)
		{
			if (mMomentum.magnitude > 0.0001f || Mathf.Abs(mScroll) > 0.0001f)
			{
				if (movement == Movement.Horizontal) mMomentum -= mTrans.TransformDirection(new Vector3(mScroll * 0.05f, 0f, 0f));
				else if (movement == Movement.Vertical) mMomentum -= mTrans.TransformDirection(new Vector3(0f, mScroll * 0.05f, 0f));
				else if (movement == Movement.Unrestricted) mMomentum -= mTrans.TransformDirection(new Vector3(mScroll * 0.05f, mScroll * 0.05f, 0f));
				else mMomentum -= mTrans.TransformDirection(new Vector3(mScroll * customMovement.x * 0.05f, mScroll * customMovement.y * 0.05f, 0f));
				mScroll = NGUIMath.SpringLerp(mScroll, 0f, 20f, delta);

				Vector3 offset = NGUIMath.SpringDampen(ref mMomentum, dampenStrength, delta);
				MoveAbsolute(offset);

				if (restrictWithinPanel && mPanel.clipping != UIDrawCall.Clipping.None)
				{
					if (NGUITools.GetActive(centerOnChild))
					{
						if (centerOnChild.nextPageThreshold != 0f)
						{
							mMomentum = Vector3.zero;
							mScroll = 0f;
						}
						else
						{
							centerOnChild.Recenter();
						}
					}
					else
					{
						RestrictWithinBounds(false, canMoveHorizontally, canMoveVertically);
					}
				}

				if (onMomentumMove != null) onMomentumMove();
			}
			else
			{
				mScroll = 0f;
				mMomentum = Vector3.zero;
				SpringPanel sp = GetComponent<SpringPanel>();
				if (sp != null && sp.enabled) return;
				mShouldMove = false;
				if (onStoppedMoving != null) onStoppedMoving();
			}
		}
		else
		{
			mScroll = 0f;
			NGUIMath.SpringDampen(ref mMomentum, 9f, delta);
		}
	}
}
