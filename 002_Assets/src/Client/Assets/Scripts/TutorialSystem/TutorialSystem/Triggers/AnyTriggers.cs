/*
 * Fires once on the first event from any of its child triggers, then ignores further events until
 * listening restarts or Reset is called.
 */
using System.Collections.Generic;
using System;
using NorleTia;
using JetBrains.Annotations;

namespace Tutorial.Base.Triggers {
using IGameEventChildTrigger = IGameEventTriger;
using IGameEventTriggerComposition = IGameEventTriger;

public sealed class AnyTriggers : IGameEventTriggerComposition {
    readonly IGameEventChildTrigger[] _trigers;

    public AnyTriggers([NotNull]params IGameEventChildTrigger[] trigers) {
        if (trigers == null) throw new ArgumentNullException("trigers");
        if (trigers.Length == 0) throw new ArgumentException("Value cannot be an empty collection.", "trigers");

        _trigers = trigers;
    }

    public Action OnTrigger { get; set; }

    public void StartListenGameEvents() {
        _eventTracked = false;
        // Every child shares the same callback, so which child fired is not recorded.
        _trigers.ForEach(t => t.OnTrigger = OnChildTriggerEvent);
        _trigers.ForEach(t => t.StartListenGameEvents());
    }

    public void StopListenGameEvents() {
        _trigers.ForEach(t => t.OnTrigger = null);
        _trigers.ForEach(t => t.StopListenGameEvents());
    }

    /// <summary>
    /// Only re-arms the composite; the children are not reset here.
    /// </summary>
    public void Reset() {
        _eventTracked = false;
    }

    /// <summary>
    /// Starts true, so no event is forwarded before the first StartListenGameEvents or Reset.
    /// </summary>
    bool _eventTracked = true;

    void OnChildTriggerEvent() {
        if (_eventTracked) return;
        _eventTracked = true;
        
        OnTrigger.Fire();    
    }
}
}
