/*
 * Combines several child triggers into one that fires a single time, once every distinct child has
 * fired at least once since the last Reset. Each child's callback is redirected to add that child
 * to a set. The composite's own OnTrigger fires when the set size reaches the child count.
 */
using System;
using System.Collections.Generic;
using NorleTia;
using JetBrains.Annotations;

namespace Tutorial.Base.Triggers {
using IGameEventChildTrigger = IGameEventTriger;
using IGameEventTriggerComposition = IGameEventTriger;

public class AllTriggers : IGameEventTriggerComposition {
    readonly IGameEventChildTrigger[] _triggers;
    readonly HashSet<IGameEventChildTrigger> _chargedTriggers = new HashSet<IGameEventChildTrigger>();

    public AllTriggers([NotNull]params IGameEventChildTrigger[] triggers) {
        if (triggers == null) throw new ArgumentNullException("triggers");
        if (triggers.Length == 0) throw new ArgumentException("Value cannot be an empty collection.", "triggers");

        _triggers = triggers;
    }

    public Action OnTrigger { get; set; }

    bool _triggerFired;

    public void StartListenGameEvents() {
        // The lambda captures t so each child reports itself. This assignment replaces whatever
        // callback the child had.
        _triggers.ForEach( t => t.OnTrigger = () => OnChildTriggerEvent(t));
        _triggers.ForEach( t => t.StartListenGameEvents());
    }

    public void StopListenGameEvents() {
        _triggers.ForEach(t => t.OnTrigger = null);
        _triggers.ForEach(t => t.StopListenGameEvents());
    }

    /// <summary>
    /// Children can fire in any order. With children A, B and C, A then B twice leaves two entries,
    /// and C's event makes three and fires. Later events are ignored until Reset clears
    /// _triggerFired.
    /// </summary>
    public void Reset() {
        _chargedTriggers.Clear();
        _triggerFired = false;
        _triggers.ForEach(t =>t.Reset());
    }

    void OnChildTriggerEvent(IGameEventChildTrigger triger) {
        _chargedTriggers.Add(triger);
        // The set is counted against the array length, so if one instance is passed twice the set
        // never reaches that length and the composite does not fire.
        if (_chargedTriggers.Count != _triggers.Length) return;

        if (_triggerFired) return;
        _triggerFired = true;

        OnTrigger.Fire();
    }
}
}
