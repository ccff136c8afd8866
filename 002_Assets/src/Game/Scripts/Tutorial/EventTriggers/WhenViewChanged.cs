/*
 * Fires when the view controller reports a change from one given view to another, and only once
 * until Reset. Undefined as the previous view acts as a wildcard: any change into the target view
 * matches. With the wildcard, the trigger also fires at once if the target is already current when
 * listening starts. FireTrigger holds the latch and logs both firing and skipping.
 */
using Model;
using Tutorial.Base;

namespace Tutorial.EventTriggers
{
    public class WhenViewChanged : TriggerWithModel
    {
        private readonly GameViews _newView;
        private readonly GameViews _previousView;
        private bool _triggerFired;

        public WhenViewChanged(GameViews previousView, GameViews newView)
        {
            this._previousView = previousView;
            this._newView = newView;
        }

        public override void StartListenGameEvents()
        {
            this.model.viewController.OnCurrentViewChanged += new ViewControllerSceneChanged(this.OnCurrentViewChanged);
            if (this._previousView != GameViews.Undefined || this.model.viewController.current != this._newView)
                return;
            this.FireTrigger();
        }

        private void FireTrigger()
        {
            if (this._triggerFired)
            {
                TutorialLog.Write("[WVC] Skip trigger");
            }
            else
            {
                this._triggerFired = true;
                TutorialLog.Write("[WVC] Fire trigger");
                this.OnTrigger.Fire();
            }
        }

        public override void Reset()
        {
            // Clears the latch before the base reset so the trigger can fire again on the next
            // run.
            this._triggerFired = false;
            base.Reset();
        }

        public override void StopListenGameEvents()
        {
            this.model.viewController.OnCurrentViewChanged -= new ViewControllerSceneChanged(this.OnCurrentViewChanged);
        }

        private void OnCurrentViewChanged(GameViews previousView, GameViews newView)
        {
            // Example: with (Undefined, B), a change from A to B fires. With (A, B), only A to B
            // fires and C to B is ignored.
            if (this._previousView == GameViews.Undefined && this._newView == newView)
            {
                this.FireTrigger();
            }
            else
            {
                if (this._previousView != previousView || this._newView != newView)
                    return;
                this.FireTrigger();
            }
        }
    }
}
