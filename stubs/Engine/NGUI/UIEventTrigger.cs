// Stand-in for NGUI's UIEventTrigger (NGUI not available here): turns the NGUI event messages (OnHover, OnPress,
// OnSelect, OnClick, OnDoubleClick, OnDragStart, OnDragEnd, OnDragOver, OnDragOut, OnDrag; sent by code: there is no
// pointer) into runs of its EventDelegate lists, with UIEventTrigger.current set, when its collider is enabled, as in NGUI.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
	/// <summary>The trigger whose list is running, null otherwise.</summary>
	public static UIEventTrigger current;

	public List<EventDelegate> onHoverOver = new List<EventDelegate>();
	public List<EventDelegate> onHoverOut = new List<EventDelegate>();
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onSelect = new List<EventDelegate>();
	public List<EventDelegate> onDeselect = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onDoubleClick = new List<EventDelegate>();
	public List<EventDelegate> onDragStart = new List<EventDelegate>();
	public List<EventDelegate> onDragEnd = new List<EventDelegate>();
	public List<EventDelegate> onDragOver = new List<EventDelegate>();
	public List<EventDelegate> onDragOut = new List<EventDelegate>();
	public List<EventDelegate> onDrag = new List<EventDelegate>();

	/// <summary>Whether the object has an enabled collider (NGUI sends events only to objects that have one).</summary>
	public bool isColliderEnabled
	{
		get
		{
			var c = GetComponent<Collider>();
			return c != null && c.enabled;
		}
	}

	void Run(List<EventDelegate> list)
	{
		if (current != null || !isColliderEnabled) return;
		current = this;
		EventDelegate.Execute(list);
		current = null;
	}

	void OnHover(bool isOver) { Run(isOver ? onHoverOver : onHoverOut); }
	void OnPress(bool pressed) { Run(pressed ? onPress : onRelease); }
	void OnSelect(bool selected) { Run(selected ? onSelect : onDeselect); }
	void OnClick() { Run(onClick); }
	void OnDoubleClick() { Run(onDoubleClick); }
	void OnDragStart() { Run(onDragStart); }
	void OnDragEnd() { Run(onDragEnd); }
	void OnDragOver(GameObject go) { Run(onDragOver); }
	void OnDragOut(GameObject go) { Run(onDragOut); }
	void OnDrag(Vector2 delta) { Run(onDrag); }
}
