/*
 * Runs actions once after a delay in game time, polling them from EventDispatcher's OnUpdate.
 * Remove drops every pending entry for an action.
 */
using System;
using System.Collections.Generic;
using NorleTia;
using UnityEngine;

/// <summary>
/// Delayed calls, driven by EventDispatcher's Update.
/// </summary>
public class Timer : Singleton<Timer>
{
    private class DelayCall
    {
        public Action action;
        public float time;
    }

    private readonly List<DelayCall> _calls = new List<DelayCall>();
    private EventDispatcher _dispatcher;

    public void AddDelayCall(Action action, float delay)
    {
        // The subscription is redone whenever EventDispatcher.instance is a different object than
        // before, such as a newly created one.
        if (_dispatcher != EventDispatcher.instance)
        {
            _dispatcher = EventDispatcher.instance;
            _dispatcher.OnUpdate += Update;
        }
        _calls.Add(new DelayCall { action = action, time = Time.time + delay });
    }

    public void Remove(Action action)
    {
        _calls.RemoveAll(c => c.action == action);
    }

    private void Update()
    {
        foreach (var call in _calls.ToArray())
        {
            // Entries are skipped when not yet due, or when an earlier action in this pass already
            // removed them. For example, a delay of 2 added at time 10 runs on the first Update
            // with Time.time at 12 or later.
            if (call.time > Time.time || !_calls.Remove(call))
            {
                continue;
            }
            call.action();
        }
    }
}
