
/*
 * Fires the trigger at once when listening starts if the current view already equals the given
 * view. It never subscribes to anything, so a later view change does not fire it.
 */
namespace Tutorial.EventTriggers
{
    public class WhenCurrentView : TriggerWithModel
    {
        private readonly Model.GameViews _view;

        public WhenCurrentView(Model.GameViews view)
        {
            this._view = view;
        }

        public override void StartListenGameEvents()
        {
            if (this._view != this.model.viewController.current)
                return;
            this.OnTrigger.Invoke();
        }

        public override void StopListenGameEvents()
        {
        }
    }
}
