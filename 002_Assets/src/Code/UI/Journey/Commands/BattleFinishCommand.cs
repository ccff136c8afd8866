/*
 * Opens the journey battle-finished window with the character and text that match the battle
 * result. Execute takes the win or lose variant from the finish action. It packs these with the
 * battle's card as reward, the callbacks and the event id into a JourneyBattleFinishedWindowInfo
 * and passes that to WinManager. Complete is not called here; what follows is left to the win and
 * lose callbacks, which receive the event id.
 */
using System;
using NorleTia.WinSystem;
using Model;
using Model.Events;
using Model.Impl.Journey;
using Model.Journey;

// ReSharper disable once CheckNamespace
namespace UI.Journey.Commands
{
    public class BattleFinishCommand : BaseJourneyCommand
    {
        private readonly JourneyBattleFinishAction _battleFinishAction;
        private readonly IJourneyBattleEvent _battleEvent;
        private readonly Action<int> _winCallback;
        private readonly Action<int> _loseCallback;
        private readonly ICatalog _catalog;

        public BattleFinishCommand(IJourneyBattleEvent battleEvent, JourneyBattleFinishAction battleFinishActionAction,
            Action<int> winCallback, Action<int> loseCallback, ICatalog catalog)
        {
            _battleFinishAction = battleFinishActionAction;
            _battleEvent = battleEvent;
            _winCallback = winCallback;
            _loseCallback = loseCallback;
            _catalog = catalog;
        }

        public override void Execute()
        {
            // Any result other than Win takes the lose character and text.
            var characterName = _battleEvent.result == JourneyBattleResult.Win
                ? _battleFinishAction.winCharacter
                : _battleFinishAction.loseCharacter;
            
            var text = _battleEvent.result == JourneyBattleResult.Win
                ? _battleFinishAction.winText
                : _battleFinishAction.loseText;
            
            // The id is read through a cast to the concrete JourneyBattleEvent, so _battleEvent
            // must be of that type or the cast throws InvalidCastException.
            var windowInfo = new JourneyBattleFinishedWindowInfo(_battleEvent.result, characterName, text, _battleEvent.card, 
                _winCallback, _loseCallback, ((Model.Impl.EventSystemEvents.JourneyBattleEvent) _battleEvent).id, _catalog);
            
            WinManager.instance.ShowWindow(windowInfo);
        }
    }
}
