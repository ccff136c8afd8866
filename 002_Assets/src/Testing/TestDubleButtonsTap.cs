/*
 * Test component that, when its own UIButton is clicked, runs every onClick delegate of button1
 * and then of button2, in list order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Testing
{
	[RequireComponent(typeof(UIButton))]
	public class TestDubleButtonsTap : MonoBehaviour
	{
		public UIButton button1;
		public UIButton button2;

		private UIButton _selfButton;

		private void Start()
		{
			_selfButton = GetComponent<UIButton>();
			// The handler is attached in Start, so clicks before Start reach only the button's own
			// delegates.
			_selfButton.onClick.Add(new EventDelegate(OnTap));
		}

		private void OnTap()
		{
			ProcessDelegates(button1.onClick);
			ProcessDelegates(button2.onClick);
		}

		private void ProcessDelegates(List<EventDelegate> delegates)
		{
			foreach (var eventDelegate in delegates)
			{
				eventDelegate.Execute();
			}
		}
	}
}
