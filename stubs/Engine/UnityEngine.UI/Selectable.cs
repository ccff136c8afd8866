// Stand-in for uGUI's Selectable and Button (engine not available here): no pointer input, so a click is a call of onClick.Invoke().
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
	}

	public class Button : Selectable
	{
		readonly UnityEvent _onClick = new UnityEvent();

		public UnityEvent onClick { get { return _onClick; } }
	}
}
