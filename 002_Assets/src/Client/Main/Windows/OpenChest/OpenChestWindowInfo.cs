/*
 * Window parameters that carry the chest's visual type now and its content later.
 * OnChestContentRecieved stores the content, raises OnChestInfoRecieved for an open window, and
 * keeps the callback. GetContent later runs that callback.
 */
using System;
using NorleTia.WinSystem;
using UI.Windows.Match3.Wnd.WinLooseBattle;

namespace UI.Windows.Match3.Wnd.OpenChest
{
	public class OpenChestWindowInfo : BaseWindowInfo
	{
		public readonly ChestVisualTypes chestType;
		public OpenChestInfo chestInfo;
		
		private Action _callback;

		public event Action OnChestInfoRecieved;
		
		public OpenChestWindowInfo(ChestVisualTypes chestType)
		{
			this.chestType = chestType;
		}

		public override NorleTia.WinSystem.WindowType windowType
		{
			get { return (M3WindowType)EWindowType.OpenChest; }
		}

		public override bool isUrgent
		{
			get { return true; }
		}

		protected override bool isSingle
		{
			get { return true; }
		}

		public void OnChestContentRecieved(OpenChestInfo chestInfo, Action callback)
		{
			this.chestInfo = chestInfo;
			// chestInfo is assigned before the event is raised, so handlers that read it see the
			// new content.
			OnChestInfoRecieved.Fire();
			_callback = callback;
		}

		public void GetContent()
		{
			_callback.Fire();
		}
	}
}
