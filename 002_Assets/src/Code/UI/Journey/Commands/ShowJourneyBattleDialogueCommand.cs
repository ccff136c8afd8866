/*
 * Shows one battle dialogue line on a JourneyDialogue and completes on the next tap, activating
 * the dialogue object first if it is inactive.
 */
using Model.Impl.Journey;

// ReSharper disable once CheckNamespace
namespace UI.Journey.Commands
{
    public class ShowJourneyBattleDialogueCommand : BaseJourneyCommand
    {
        private readonly JourneyDialogue _dialogueComponent;
        private readonly JourneyBattleDialogueAction _dialogueAction;
        
        public ShowJourneyBattleDialogueCommand(JourneyDialogue dialogueComponent, JourneyBattleDialogueAction dialogueAction)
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
            // The handler is added before the line is shown and removed on the first tap, so each
            // Execute produces exactly one Complete.
            _dialogueComponent.OnTap += OnFinish;
            _dialogueComponent.ShowDialogue(_dialogueAction.characterName, _dialogueAction.text);
        }

        private void OnFinish()
        {
            _dialogueComponent.OnTap -= OnFinish;
            Complete();
        }
    }
}
