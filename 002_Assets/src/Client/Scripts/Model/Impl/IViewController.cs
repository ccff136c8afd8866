/*
 * Sets the current GameViews value or goes back from it, with an event carrying the old and the
 * new view.
 */
using System;

namespace Model
{
	public interface IViewController
	{
		event ViewControllerSceneChanged OnCurrentViewChanged;

		GameViews current { get; }

		void SetView(GameViews view, bool isFirstView = true, bool isAdditive = false, Action onSceneLoaded = null);

		void Back();
	}
}
