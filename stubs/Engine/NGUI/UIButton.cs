// Stand-in for NGUI's UIButton (NGUI not available here): a click (the OnClick message, sent by code: there is no
// pointer) runs onClick with UIButton.current set, when the button is enabled and its collider is, as in NGUI.
// EventDelegate.Execute(button.onClick) runs the list directly.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIWidgetContainer
{
	/// <summary>The button whose onClick is running, null otherwise.</summary>
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>Enabled, with an enabled collider; setting it enables or disables the collider.</summary>
	public virtual bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			var col = GetComponent<Collider>();
			return col != null && col.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			var col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			else enabled = value;
		}
	}

	protected virtual void OnClick()
	{
		if (current == null && isEnabled && UICamera.currentTouchID != -2 && UICamera.currentTouchID != -3)
		{
			current = this;
			EventDelegate.Execute(onClick);
			current = null;
		}
	}
}
