/*
 * Runs one dialogue line as a command: it shows the line on a BasicJourneyDialogue, activating it
 * if needed, and completes on the next tap.
 */
using Model.Impl.Journey;
using UnityEngine;

namespace UI.Journey.Commands
{
    public class ShowDialogueJourneyCommand : BaseJourneyCommand
    {
        private readonly BasicJourneyDialogue _dialogueComponent;
        private readonly JourneyBaseDialogueAction _dialogueAction;
        
        public ShowDialogueJourneyCommand(BasicJourneyDialogue dialogueComponent, JourneyBaseDialogueAction dialogueAction)
        {
            _dialogueAction = dialogueAction;
            _dialogueComponent = dialogueComponent;
        }

        public override void Execute()
        {
            if (!_dialogueComponent.gameObject.activeSelf)
            {
                _dialogueComponent.gameObject.SetActive(true);
            }
            // Subscribing before ShowDialogue means a tap raised while the line is being shown
            // already counts.
            _dialogueComponent.OnTap += OnFinish;
            _dialogueComponent.ShowDialogue(_dialogueAction.characterName, _dialogueAction.text);
        }

        private void OnFinish()
        {
            // The handler is removed before Complete, so each Execute completes once and later
            // taps do not complete this command again.
            _dialogueComponent.OnTap -= OnFinish;
            Complete();
        }
    }
}
