/*
 * Base for steps in a journey sequence. Execute starts the step, and subclasses call Complete when
 * it is finished, which raises OnComplete.
 */
using System;

// ReSharper disable once CheckNamespace
namespace UI.Journey.Commands
{
    public abstract class BaseJourneyCommand
    {
        public event Action OnComplete;
        
        public abstract void Execute();

        protected void Complete()
        {
            OnComplete.Fire();
        }
    }
}
