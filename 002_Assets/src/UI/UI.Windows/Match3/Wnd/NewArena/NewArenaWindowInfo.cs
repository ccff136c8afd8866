/*
 * Window info for NewArenaWindow. It carries the arena, catalog, new colors and units that the
 * window displays, plus a communicator and event id kept private for acknowledging the event. It
 * is not urgent and is single. MarkEventAsSeen, which the window calls on close, sends a
 * "user.arena.change" message whose only payload is the event id.
 */
using System.Collections.Generic;
using NorleTia.WinSystem;
using M3;
using Model;

namespace UI.Windows.Match3.Wnd.NewArena
{
    public class NewArenaWindowInfo : BaseWindowInfo
    {
        public readonly Colors[] newColors;
        public readonly List<IUnitInfo> units;
        public readonly IArena arena;
        public readonly ICatalog catalog;
        private readonly ICommunicator _communicator;
        private readonly int _eventId;

        public NewArenaWindowInfo(IArena arena, ICatalog catalog, Colors[] newColors, List<IUnitInfo> units, ICommunicator communicator, int eventId)
        {
            this.units = units;
            this.arena = arena;
            this.catalog = catalog;
            this.newColors = newColors;
            _eventId = eventId;
            _communicator = communicator;
        }

        public override WindowType windowType
        {
            get { return (M3WindowType)EWindowType.NewArena; }
        }

        public override bool isUrgent
        {
            get { return false; }
        }

        protected override bool isSingle
        {
            get { return true; }
        }

        public void MarkEventAsSeen()
        {
            _communicator.Send("user.arena.change", new Message<int>(_eventId));
        }
    }
}
