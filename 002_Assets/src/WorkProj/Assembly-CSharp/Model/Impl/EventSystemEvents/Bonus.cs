/*
 * A specialized event for granted bonuses. The constructor reads the "bonuses" array from the
 * event parameters and, when it is non-empty, sends one "user.bonus.open" request carrying this
 * event's id. BonusItem reads a currency type, an amount and, for chest currency only, a chest id.
 */
using NorleTia;
using Model.Bank;
using Model.Events;

namespace Model.Impl.EventSystemEvents
{
    public class Bonus : Event
    {
        private readonly IGameModel _gameModel;

        public Bonus(IEvent evt, IGameModel model) : base(evt)
        {
            _gameModel = model;

            var bonuses = parameters.GetArray("bonuses");
            if (bonuses != null && bonuses.Count > 0)
            {
                ProcessBonuses(bonuses);
            }
        }

        private void ProcessBonuses(IArray bonuses)
        {
            // Every entry is parsed into a BonusItem, but the loop sends the request for the first
            // item and then breaks, so three items still produce one request.
            BonusItem[] bonusItems = bonuses.ParseAsArray(x => new BonusItem(x));

            foreach (var bonusItem in bonusItems)
            {
                _gameModel.communicator.Send("user.bonus.open", new MessageWithId<int>(id));
                break;
            }
        }
    }

    public class BonusItem
    {
        public BonusItem(IObject obj)
        {
            // A missing or unrecognized res gives Undefined. chestId is read only for chests and
            // stays 0 otherwise.
            type = obj.GetEnum("res", CurrencyType.Undefined);
            if (type == CurrencyType.Chest)
            {
                chestId = obj.GetInt("chestId", 0);
            }
            amount = obj.GetInt("amount", 0);
        }

        public CurrencyType type { get; private set; }

        public int chestId { get; private set; }

        public int amount { get; private set; }
    }
}
