/*
 * An OnTrigger callback with start, stop and reset calls for listening to game events.
 */
using System;

namespace Tutorial.Base
{
    public interface IGameEventTriger
    {
        Action OnTrigger { get; set; }

        void StartListenGameEvents();

        void StopListenGameEvents();

        void Reset();
    }
}
