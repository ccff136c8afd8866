/*
 * Builds an IEvent from the game model and another IEvent.
 */
namespace Model.Events
{
    public delegate IEvent CreateEventFunc(IGameModel model, IEvent eventData);
}
