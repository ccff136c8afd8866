/*
 * Common base for triggers that read the game model. It holds the OnTrigger callback, leaves
 * starting and stopping to subclasses, and by default Reset does nothing.
 */
using System;
using Main;
using Model;
using Tutorial.Base;

namespace Tutorial.EventTriggers
{
    public abstract class TriggerWithModel : IGameEventTriger
    {
        public Action OnTrigger { get; set; }
        public abstract void StartListenGameEvents();
        public abstract void StopListenGameEvents();

        public virtual void Reset()
        {
        }

        /// <summary>
        /// Read from Game on every access, not cached.
        /// </summary>
        protected IGameModel model
        {
            get { return Game.GetModel(); }
        }
    }
}
