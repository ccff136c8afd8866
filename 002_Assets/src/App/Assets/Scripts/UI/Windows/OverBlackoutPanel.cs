/*
 * Shows its object only while a window is active, and sorts its panel one below that window, so
 * window order 10 gives 9. overParent exposes the inspector-set transform.
 */
using NorleTia.WinSystem;
using UnityEngine;

namespace UI.Windows
{
	public class OverBlackoutPanel : BaseWindowBackground
	{
		// Inspector API
		[SerializeField]
		protected GameObject _mainGameObject;

		[SerializeField]
		protected UIPanel _overPanel;

		[SerializeField]
		protected Transform _overParent;

		// Properties
		public Transform overParent
		{
			get { return _overParent; }
		}

		// Template methods
		protected override void UpdateVisibility( BaseWindow activeWindow )
		{
			_mainGameObject.SetActive( activeWindow != null );
			if( activeWindow != null )
			{
				Window.SetPanelSortingOrder( _overPanel, activeWindow.sortingOrder-1 );
			}
		}
	}
}
