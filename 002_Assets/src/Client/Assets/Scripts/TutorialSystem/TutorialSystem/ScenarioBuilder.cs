/*
 * Records a tutorial scenario as an ordered list of deferred commands and replays them into a
 * fresh Scenario on demand. Each fluent method only adds a command and returns the same builder
 * for chaining. Nothing touches the view or game objects until BuildScenario runs every command,
 * in the order added, against the new Scenario. Most commands just append an action to it, so
 * object lookups, view calls and callbacks happen only when those actions run. WaitForTrigger
 * wraps a trigger in the nested listener class, and that listener's eventNotTriggered flag drives
 * the wait that follows it.
 */
using System;
using System.Collections.Generic;
using NorleTia;
using NorleTia.Analytics;
using JetBrains.Annotations;
using M3.Animations;
using UnityEngine;

namespace Tutorial.Base {

public class ScenarioBuilder {
    /// <summary>
    /// Commands in call order. Every command is applied to each Scenario built, so any value a
    /// command's lambda captures, such as a listener, is shared across those Scenarios.
    /// </summary>
    private readonly List<Action<Scenario>> _commands = new List<Action<Scenario>>();

    [NotNull]
    public Scenario BuildScenario([NotNull] ITutorialExecutionContext context) {
        if (context == null) throw new ArgumentNullException("context");

        var result = new Scenario(context);
        _commands.ForEach(x => x.Invoke(result));
        return result;
    }

    public ScenarioBuilder ActivateClickBlocker() {
        _commands.Add(context => context.AppendAction(context.view.ActivateClickBlocker));
        return this;
    }

    public ScenarioBuilder DeactivateClickBlocker() {
        _commands.Add(context => context.AppendAction(context.view.DeactivateClickBlocker));
        return this;
    }

    public ScenarioBuilder ActivateBlackout() {
        _commands.Add(context => context.AppendAction(context.view.ActivateBlackout));
        return this;
    }

    public ScenarioBuilder DeactivateBlackout() {
        _commands.Add(context => context.AppendAction(context.view.DeactivateBlackout));
        return this;
    }

    /// <summary>
    /// The state is checked when this method is called, not when the action runs, so an empty state
    /// fails while the scenario is still being described.
    /// </summary>
    public ScenarioBuilder PostFunnelState([NotNull]string state) {
        if (string.IsNullOrEmpty(state)) throw new ArgumentException("Value cannot be null or empty.", "state");

        _commands.Add(context => context.AppendAction(() => {
            Funnel.InitializationFunnel.PostBreadcrumb("tutorial.progress", state);
        }));
        return this;
    }

    /// <summary>
    /// Same check and breadcrumb key as PostFunnelState, but the breadcrumb is posted with a
    /// success mark.
    /// </summary>
    public ScenarioBuilder PostFunnelStateWithSuccess([NotNull]string state) {
        if (string.IsNullOrEmpty(state)) throw new ArgumentException("Value cannot be null or empty.", "state");

        _commands.Add(context => context.AppendAction(() => {
            Funnel.InitializationFunnel.PostBreadcrumbWithSuccessMark("tutorial.progress", state);
        }));
        return this;
    }

    public ScenarioBuilder PostTutorialCompleteAnalytics() {
        _commands.Add(context => context.AppendAction(TrackGameEvent.LogTutorialComplete));
        return this;
    }


    public ScenarioBuilder AllocateArrow(string arrowName, string arrowTemplate = null) {
        _commands.Add(context => context.AppendAction(() => {
            context.view.AllocateArrow(arrowName, arrowTemplate);
        }));
        return this;
    }

    /// <summary>
    /// The anchor object is looked up by name inside the action, so it must exist when the step
    /// runs, not when the builder is set up.
    /// </summary>
    public ScenarioBuilder ShowArrow(string arrowName, string pointerPositionObject, float angle, float distanceFromPositionObject = 0f) {
        _commands.Add(context => context.AppendAction(() => {
            context.view.ShowArrow(arrowName, context.GetTutorialObject(pointerPositionObject).transform, angle, distanceFromPositionObject);
        }));
        return this;
    }

    public ScenarioBuilder SetArrowRotation(string arrowName, float angle) {
        _commands.Add(context => context.AppendAction(() => {
            context.view.SetArrowRotation(arrowName, angle);
        }));
        return this;
    }

    public ScenarioBuilder HideArrow(string arrowName) {
        _commands.Add(context => context.AppendAction(() => {
            context.view.HideArrow(arrowName);
        }));
        return this;
    }

    public ScenarioBuilder AllocateHint(string hintName, string hintTemplate = null) {
        _commands.Add(context => context.AppendAction(() => {
            context.view.AllocateHint(hintName, hintTemplate);
        }));
        return this;
    }

    /// <summary>
    /// localeTemplateValues is a factory rather than a dictionary, so the template values are
    /// computed when the hint is shown and reflect game state at that moment. Passing null sends
    /// null parameters.
    /// </summary>
    public ScenarioBuilder SetHintTextAndShow(string hintName, string hintText, Func<IDictionary<string, object>> localeTemplateValues = null) {
        _commands.Add(context => context.AppendAction(() => {
            context.view.SetHintTextAndShow(hintName, hintText, ExtractLocaleTemplateParamemers(localeTemplateValues));
        }));
        return this;
    }

    static IDictionary<string, object> ExtractLocaleTemplateParamemers(Func<IDictionary<string, object>> localeTemplateValues) {
        return localeTemplateValues == null ? null : localeTemplateValues();
    }

    /// <summary>
    /// Adds two separate actions, positioning at the named object first and showing second, so the
    /// hint is shown only after it has been placed. The single-argument overload skips the
    /// positioning.
    /// </summary>
    public ScenarioBuilder ShowHint(string hintName, string hintPositionObject) {
        _commands.Add(context => context.AppendAction(() => {
            context.view.SetHintPosition(hintName, context.GetTutorialObject(hintPositionObject).transform);
        }));
        _commands.Add(context => context.AppendAction(() => {
            context.view.ShowHint(hintName);
        }));
        return this;
    }

    public ScenarioBuilder ShowHint(string hintName) {
        _commands.Add(context => context.AppendAction(() => {
            context.view.ShowHint(hintName);
        }));
        return this;
    }

    public ScenarioBuilder HideHint(string hintName) {
        _commands.Add(context => context.AppendAction(() => {
            context.view.HideHint(hintName);
        }));
        return this;
    }

    public ScenarioBuilder FreeHint(string hintName) {
        _commands.Add(context => context.AppendAction(() => {
            context.view.FreeHint(hintName);
        }));
        return this;
    }

    public ScenarioBuilder FreeArrow(string hintName) {
        _commands.Add(context => context.AppendAction(() => {
            context.view.FreeArrow(hintName);
        }));
        return this;
    }

    public ScenarioBuilder MarkAsCompletedTutorial(string tutorialName) {
        _commands.Add(context => context.AppendAction(() => {
            context.context.tutorialSystemData.MarkTutorialAsCompleted(tutorialName);
        }));
        return this;
    }

    public ScenarioBuilder SetAnimationTrigger(string triggerName) {
        _commands.Add(context => context.AppendAction(() => {
             context.view.SetAnimationTrigger(triggerName);
        }));
        return this;
    }

    public ScenarioBuilder ResetAnimationTrigger(string triggerName) {
        _commands.Add(context => context.AppendAction(() => {
            context.view.ResetAnimationTrigger(triggerName);
        }));
        return this;
    }
    
    /// <summary>
    /// This method and DeactivateGameObject resolve the object when the action runs and toggle its
    /// whole GameObject, not just the component returned by the lookup.
    /// </summary>
    public ScenarioBuilder ActivateGameObject(string tutorialObjectName) {
        _commands.Add(context => context.AppendAction(() => {
            context.GetTutorialObject(tutorialObjectName).gameObject.SetActive(true);
        }));
        
        return this;
    }

    public ScenarioBuilder DeactivateGameObject(string tutorialObjectName) {
        _commands.Add(context => context.AppendAction(() => {
            context.GetTutorialObject(tutorialObjectName).gameObject.SetActive(false);
        }));
        
        return this;
    }

    public ScenarioBuilder WaitForSeconds(float seconds) {
        _commands.Add(context => context.AppendWaitForSeconds(seconds));
        return this;
    }

    public ScenarioBuilder WaitWhile(Func<bool> whileCondition) {
        _commands.Add(context => context.AppendWaitWhile(whileCondition));
        return this;
    }

    /// <summary>
    /// Expands into up to six commands sharing one listener: register for shutdown, start
    /// listening, wait while no event has arrived, unregister, stop listening, and the optional
    /// callback. The callback therefore runs only after listening has stopped. The trigger is
    /// checked for null when this method is called.
    /// </summary>
    public ScenarioBuilder WaitForTrigger([NotNull]IGameEventTriger trigger, [CanBeNull]string stepDetailedName = null, [CanBeNull]Action callback = null) {
        if (trigger == null) throw new ArgumentNullException("trigger");
        // One listener per call, not per built Scenario, so every Scenario built from this builder
        // waits on the same instance.
        var listener = new TriggerListener(trigger);
        
        _commands.Add(context => {
            context.RegisterForShutdown(listener);
        });

        _commands.Add(context => context.AppendAction(() => {
            listener.StartListen(stepDetailedName);
        }));

        // eventNotTriggered is set back to true by StartListen and cleared only by the trigger's
        // callback, so this wait ends on the first event after listening starts.
        _commands.Add(context => context.AppendWaitWhile(() => listener.eventNotTriggered));

        _commands.Add(context => {
            context.UnregisterForShutdown(listener);
        });

        _commands.Add(context => context.AppendAction(() => {
            listener.StopListen();
        }));

        if (callback != null) {
            _commands.Add(context => context.AppendAction(callback));
        }

        return this;
    }

    /// <summary>
    /// The step receives the Scenario itself during BuildScenario, so it can append any number of
    /// actions or waits at this point in the sequence.
    /// </summary>
    public ScenarioBuilder AppendStep([NotNull]Action<Scenario> onStep) {
        if (onStep == null) throw new ArgumentNullException("onStep");

        _commands.Add(onStep);
        return this;
    }

    public ScenarioBuilder AppendStep([NotNull]ITutorialStep step) {
        if (step == null) throw new ArgumentNullException("step");
        // Passes the step's OnStep method to the Action overload, so the step runs during
        // BuildScenario like any other command.
        AppendStep(step.OnStep);
        return this;
    }

    /// <summary>
    /// The callback runs inside the same action, right after the highlight starts. StopHighlight
    /// below follows the same order.
    /// </summary>
    public ScenarioBuilder StartHighlight(string nameOfObjectToHighlight, Action callback = null) {
        _commands.Add(context => context.AppendAction(() => {
            context.view.StartHighlight(context.GetTutorialObject(nameOfObjectToHighlight));
            if (callback != null) {
                callback.Fire();
            }
        }));
        return this;
    }

    public ScenarioBuilder StopHighlight(string nameOfObjectToStopHighlight, Action callback = null) {
        _commands.Add(context => context.AppendAction(() => {
            context.view.StopHighlight(context.GetTutorialObject(nameOfObjectToStopHighlight));
            if (callback != null) {
                callback.Fire();
            }
        }));
        return this;
    }

    /// <summary>
    /// Per Unity's Destroy, the GameObject is removed only after the current frame's update, not
    /// immediately.
    /// </summary>
    public ScenarioBuilder DestroyGameObject(string nameOfObjectToDestroy) {
        _commands.Add(context => context.AppendAction(() => {
            var el = context.GetTutorialObject(nameOfObjectToDestroy);
            UnityEngine.Object.Destroy(el.gameObject);
        }));
        return this;
    }
    
    #region Listener
    /// <summary>
    /// Turns a trigger's callback into a polled flag. StartListen arms it, the trigger's OnTrigger
    /// callback clears eventNotTriggered, and StopListen or Dispose stop and reset the trigger.
    /// </summary>
    class TriggerListener : IDisposable{
        private readonly IGameEventTriger _triger;

        /// <summary>
        /// Name used in log and breadcrumb output. It stays null until StartListen runs.
        /// </summary>
        string _stepName;
        
        public TriggerListener(IGameEventTriger triger) {
            _triger = triger;
            eventNotTriggered = true;
        }

        public bool eventNotTriggered { get; private set; }

        public void StartListen([CanBeNull]string stepName) {
            // An empty name falls back to the trigger's type name. Otherwise the name is a format
            // string filled with the current round and prefixed with a colon, so "wave {0}" in
            // round 3 becomes ":wave 3".
            _stepName = stepName.IsNullOrEmpty() ? _triger.GetType().Name : ":" + string.Format(stepName, global::Battle.BattleSystemEvents.currentRound);
            
            TutorialLog.Write("[TS] Start wait: {0}", _stepName);
            Funnel.InitializationFunnel.PostBreadcrumb("tutorial.startWait", _stepName);


            // Re-arming here lets the same listener be started again after an earlier event. The
            // callback is attached first, then the trigger is stopped and reset, so a subscription
            // or state left from a previous start cannot carry over before listening resumes.
            eventNotTriggered = true;
            _triger.OnTrigger = OnEvent;
            CleanTriggerState();
            _triger.StartListenGameEvents();
        }

        void CleanTriggerState() {
            _triger.StopListenGameEvents();
            _triger.Reset();
        }

        public void StopListen() {
            // The callback is detached first so nothing flips the flag during cleanup. The
            // type-name fallback covers a stop without an earlier start.
            _triger.OnTrigger = null;
            CleanTriggerState();
            var outputStepName = _stepName ?? _triger.GetType().Name;
            TutorialLog.Write("[TS] Stop wait: {0}", outputStepName);
            Funnel.InitializationFunnel.PostBreadcrumb("tutorial.stopWait", outputStepName);
        }

        void OnEvent() {
            eventNotTriggered = false;
        }

        /// <summary>
        /// Unlike StopListen, this leaves OnTrigger attached and writes no log or breadcrumb.
        /// </summary>
        public void Dispose() {
            CleanTriggerState();
        }
    }
    #endregion
}
}
