/*
 * Event carrying the arena the player reached, read from the arenaId parameter and narrowed from
 * 64-bit to int.
 */
using Model.Events;
using UI.Windows.Match3;

namespace Model.Impl.EventSystemEvents
{
    public class NewArena : Event
    {

        public readonly int newArenaId;

        public NewArena (IEvent evt) : base (evt) {
            newArenaId = (int)parameters.GetInt64("arenaId");
        }
    }
}
