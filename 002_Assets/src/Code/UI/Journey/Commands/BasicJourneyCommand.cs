/*
 * Wraps a plain action as a command that completes as soon as the action has run.
 */
using System;

// ReSharper disable once CheckNamespace
namespace UI.Journey.Commands
{
    public class BasicJourneyCommand : BaseJourneyCommand
    {
        private readonly Action _command;
        
        public BasicJourneyCommand(Action command)
        {
            _command = command;
        }

        public override void Execute()
        {
            _command.Fire();
            // Complete runs inside Execute, so OnComplete must be subscribed before Execute is
            // called.
            Complete();
        }
    }
}
