/*
 * Journey battle outcome parsed from event parameters; a reward card is read only when the result
 * is Win, otherwise card stays null.
 */
using M3;
using Model.Events;
using Model.Journey;
using UI.Battle;

namespace Model.Impl.EventSystemEvents
{
    public class JourneyBattleEvent : Event, IJourneyBattleEvent
    {
        public JourneyBattleEvent(IEvent evt, IGameModel model) : base(evt)
        {
            result = EnumUtils.GetValueByLowerCaseString(evt.parameters.GetString("resultBattle"), JourneyBattleResult.Undefined);
            card = result == JourneyBattleResult.Win ? ParseArray(evt.parameters.GetArray("reward"), model) : null;
        }

        public JourneyBattleResult result { get; private set; }
        public UnitCardData card { get; private set; }
        
        /// <summary>
        /// Skips empty entries and parses the rest as integers, which throws FormatException on
        /// non-numeric text. The card uses the first id's unit and the count of all ids: for "5",
        /// "", "7" that gives unit 5 with count 2.
        /// </summary>
        private UnitCardData ParseArray(NorleTia.IArray array, IGameModel model)
        {
            System.Collections.Generic.List<int> cardIds = new System.Collections.Generic.List<int>();
            for (var i = 0; i < array.Count; i++)
                if (((object)array.GetAt(i)).ToString().Length > 0)
                    cardIds.Add(int.Parse(((object)array.GetAt(i)).ToString()));

            return cardIds.Count > 0 ? new UnitCardData(model.catalog.GetUnitById(cardIds[0]), cardIds.Count) : null;
        }
    }
}
