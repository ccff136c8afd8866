/*
 * Fires each time the inherited model's view controller switches its current view to the GameViews
 * value given at construction, logging a warning with the view name. The handler is subscribed on
 * start and unsubscribed on stop.
 */
using NorleTia;
using Model;

namespace Tutorial.Base.Triggers {

public class SceneLoadedTrigger : EventTriggers.TriggerWithModel {
    readonly GameViews _view;

    public SceneLoadedTrigger(GameViews view) {
        _view = view;
    }

    public override void StartListenGameEvents() {
        model.viewController.OnCurrentViewChanged += OnSceneLoaded;
    }

    public override void StopListenGameEvents() {
        model.viewController.OnCurrentViewChanged -= OnSceneLoaded;
    }

    void OnSceneLoaded(GameViews previousView, GameViews newView) {
        if(newView == _view) {
            Log.Warning("[SceneLoadedTrigger] Scene " + newView);
            OnTrigger.Fire();
        }
    }
}
}
