/*
 * Maps server event type names to factories that wrap a deserialized event in a specialized event
 * class, and registers them with the model's event manager. Each factory gets the game model and
 * the raw event. Names without an entry stay in the generic deserialized form. The manager adds
 * entries with Dictionary.Add, so calling this twice on one manager throws on the first duplicate
 * name.
 */
using Model.Events;
using Model.Impl.EventSystemEvents;

namespace Model.Impl.Events
{
	public class EventHandlerRegistrator
	{
		public static void RegisterHandlers(IGameModel model)
		{
			IEventManager eventManager = model.eventManager;
            eventManager.AppendEventFactory("FinishBattle", (gameModel, eventData) => new FinishBattle(eventData, gameModel));
            eventManager.AppendEventFactory("FinishBattlePve", (gameModel, eventData) => new FinishBattlePve(eventData, gameModel));
            eventManager.AppendEventFactory("JourneyBattleFinish", (gameModel, eventData) => new JourneyBattleEvent(eventData, gameModel));
            
            eventManager.AppendEventFactory("ChestBattle", (gameModel, eventData) => new ChestBattle(eventData, gameModel));
            eventManager.AppendEventFactory("ChestContent", (gameModel, eventData) => new ChestContentEvent(eventData, gameModel));
            eventManager.AppendEventFactory("ChestFourHourly", (gameModel, eventData) => new ChestHourly(eventData, gameModel));
            eventManager.AppendEventFactory("Bonus", (gameModel, eventData) => new Bonus(eventData, gameModel));
            // These two types are built from the event data alone and do not receive the game
            // model.
            eventManager.AppendEventFactory("NewArena", (gameModel, eventData) => new NewArena(eventData));
            eventManager.AppendEventFactory("RateUs", (gameModel, eventData) => new RateUsEvent(eventData));
        }
	}
}
