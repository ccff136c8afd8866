// Stand-in for NGUI's UICamera, the event system (NGUI not available here): no input ever arrives, so no touch is
// tracked and no event is raised by itself; the static delegates, the current-touch and last-position fields, and the
// selected and hovered objects are there for the game to subscribe to and read, and for tests to set. Selecting an
// object sends it OnSelect as NGUI does (and inputHasFocus is true while a selected object holds a UIInput).
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
	public delegate void OnScreenResize();
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	/// <summary>A pointer's state: where it is and was, how far it moved, what it pressed and drags.</summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 lastPos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject current;
		public GameObject pressed;
		public GameObject dragged;
	}

	/// <summary>The enabled event cameras.</summary>
	public static List<UICamera> list = new List<UICamera>();

	public static OnScreenResize onScreenResize;
	public static VoidDelegate onClick;
	public static BoolDelegate onPress;
	public static BoolDelegate onSelect;
	public static VectorDelegate onDrag;
	public static VoidDelegate onDragStart;
	public static VoidDelegate onDragEnd;

	/// <summary>Screen position of the last event.</summary>
	public static Vector2 lastEventPosition = Vector2.zero;

	/// <summary>World position of the last hit.</summary>
	public static Vector3 lastWorldPosition = Vector3.zero;

	/// <summary>The camera that sent the current event; null as none is ever sent.</summary>
	public static UICamera current;

	public static Camera currentCamera;

	/// <summary>The touch being handled; null as none arrives.</summary>
	public static MouseOrTouch currentTouch;

	/// <summary>Id of the current touch (-1 the left mouse button, -2 the right, -3 the middle; -100 none).</summary>
	public static int currentTouchID = -100;

	static GameObject mSelected;
	static GameObject mHovered;
	static bool mInputFocus;

	/// <summary>Pixels a touch may move and still count as a click.</summary>
	public float touchClickThreshold = 40f;

	Camera mCam;

	public Camera cachedCamera
	{
		get
		{
			if (mCam == null) mCam = GetComponent<Camera>();
			return mCam;
		}
	}

	/// <summary>The object under the pointer; null as there is none, unless set.</summary>
	public static GameObject hoveredObject
	{
		get { return mHovered; }
		set
		{
			if (mHovered == value) return;
			if (mHovered != null) Notify(mHovered, "OnHover", false);
			mHovered = value;
			if (mHovered != null) Notify(mHovered, "OnHover", true);
		}
	}

	/// <summary>
	/// The object keyboard input goes to. Changing it sends OnSelect(false) to the old one and OnSelect(true) to the new
	/// one (and to onSelect).
	/// </summary>
	public static GameObject selectedObject
	{
		get
		{
			if (mSelected != null && !mSelected) mSelected = null;
			return mSelected;
		}
		set
		{
			if (mSelected == value) return;
			if (mSelected != null)
			{
				GameObject old = mSelected;
				mInputFocus = false;
				if (onSelect != null) onSelect(old, false);
				Notify(old, "OnSelect", false);
			}
			mSelected = value;
			if (mSelected != null)
			{
				mInputFocus = mSelected.activeInHierarchy && mSelected.GetComponent<UIInput>() != null;
				if (onSelect != null) onSelect(mSelected, true);
				Notify(mSelected, "OnSelect", true);
			}
		}
	}

	/// <summary>True while the selected object is an active input field.</summary>
	public static bool inputHasFocus
	{
		get
		{
			if (mInputFocus)
			{
				if (mSelected && mSelected.activeInHierarchy) return true;
				mInputFocus = false;
			}
			return false;
		}
	}

	/// <summary>Sends the event message to the object, if it is active; no receiver is needed.</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (NGUITools.GetActive(go)) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }
}
