/*
 * Describes a faction-selection window built from a communicator, candidate unit ids and an
 * optional callback. GetUnitIdByFaction looks each candidate up in the model catalog and returns
 * the first whose faction matches. OnFactionSelect sends the chosen id through the communicator,
 * then passes it to the callback.
 */
using System;
using System.Linq;
using NorleTia;
using NorleTia.WinSystem;
using Main;
using Model;
using Cmd;
using NorleTia.JSON;

namespace UI.Windows.Match3.Wnd.SelectFaction
{
    public class WndSelectFactioninfo : BaseWindowInfo
    {
        readonly ICommunicator _communicator;
        readonly Action<int> _callback;
        readonly int[] _unitsToSelect;

        public WndSelectFactioninfo(ICommunicator communicator,
            int[] units, Action<int> callback = null)
        {
            _communicator = communicator;
            _unitsToSelect = units;
            _callback = callback;
        }
        public override WindowType windowType { get { return (M3WindowType) EWindowType.SelectFaction; } }
        public override bool isUrgent { get { return true; } }
        protected override bool isSingle { get { return false; } }
        public int GetUnitIdByFaction(int factionId)
        {
            var catalog = Game.GetModel().catalog;
            // Candidates are scanned in array order, so the earliest one wins when several share a
            // faction.
            for(int i = 0; i < _unitsToSelect.Length; i++)
            {
                // Ids missing from the catalog are skipped.
                var unitInfo = catalog.units.FirstOrDefault(x=>x.id == _unitsToSelect[i]);
                if(unitInfo!=null && unitInfo.factionId == factionId)
                {
                    return unitInfo.id;
                }
            }
            Log.Error("no unit in _unitsToSelect w factionId:" + factionId);
            // 0 signals that no candidate matched.
            return 0;
        }

        public void OnFactionSelect(int cardId)
        {
            _communicator.Send("user.unit.epicChoice", new ValuePayload<int>(cardId));
            // Runs only after Send, with the same id.
            if (_callback != null) _callback(cardId);
        }

    }
}
