/*
 * Handler for a view change, given the old view and the new view.
 */
namespace Model
{
	public delegate void ViewControllerSceneChanged(GameViews oldView, GameViews newView);
}
