/*
 * Writes a dash into the online users label every frame, and does nothing when no label is
 * assigned.
 */
using JetBrains.Annotations;
using UI.Common;
using UnityEngine;

namespace UI.StartScene
{
	public class OnlineUsersCounter : MonoBehaviour
	{
		public UILabel Value;

		[UsedImplicitly]
		void Update()
		{
			if(Value == null)
			{
				return;
			}

            Value.text = "-";
		}
	}
}
