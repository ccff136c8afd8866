/*
 * Turns a chest-content event into an OpenChestInfo for display, with the chest title and visual
 * taken from the catalog prototype and one ChestContent built for each entry in "bonuses".
 * Initialize runs at construction and after every update, and replaces chestInfo each time. An
 * unknown chest, an unknown card or a bonus that cannot be parsed throws
 * InvalidOperationException, so a bad payload makes construction fail. OnGetPressed sends
 * "user.chest.content" with the event id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorleTia;
using JetBrains.Annotations;
using Model.Chest;
using Model.Events;
using UI.Windows.Match3.Wnd.OpenChest;

namespace Model.Impl.EventSystemEvents
{
    public class ChestContentEvent : Event
    {
        /// <summary>
        /// Replaced as a whole on each Initialize, never changed in place.
        /// </summary>
        public OpenChestInfo chestInfo;
        [NotNull]
        private readonly IGameModel _model;

        public ChestContentEvent(IEvent evt, [NotNull] IGameModel model) : base(evt)
        {
            _model = model;
            Initialize();
        }

        public void OnGetPressed()
        {
            _model.communicator.Send("user.chest.content", new MessageWithId<int>(id));
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            Initialize();
        }

        private void Initialize()
        {
            var dictionary = parameters;

            var chestId = dictionary.GetInt("chestId", 0);
            var chestPrototype = _model.catalog.chestPrototypes.FirstOrDefault(x => x.id == chestId);

            if (chestPrototype == null)
            {
                Log.WarningWitoutStack("Chest id: {0}", chestId);
                throw new InvalidOperationException("Chest not found");
            }

            var chestContents = new List<Chest.ChestContent>();
            // The loop reads Count directly, so the "bonuses" array must be present.
            var bonuses = parameters.GetArray("bonuses");

            for (int i = 0; i != bonuses.Count; ++i)
            {
                var bonus = bonuses.GetObject(i);

                chestContents.Add(ParseBonusItem(bonus, _model.catalog));
            }
            chestInfo = new OpenChestInfo
            {
                title = chestPrototype.title,
                ChestVisual = chestPrototype.chestVisual,
                Contents = chestContents.ToArray()
            };
        }

        /// <summary>
        /// Count comes from amount, and the type comes from res, which is None when missing or
        /// unknown. A card with amount 3 becomes ManyCards, while amount 1 stays Card. Either way,
        /// the cardId must resolve to a catalog unit.
        /// </summary>
        private static Chest.ChestContent ParseBonusItem(IObject bonus, ICatalog catalog)
        {
            var chestContent = new Chest.ChestContent
            {
                Count = bonus.GetInt("amount", 0),
                ChestContentType = bonus.GetEnum("res", ChestContentTypes.None)
            };
            if (chestContent.ChestContentType == ChestContentTypes.Card)
            {
                if (chestContent.Count > 1)
                    chestContent.ChestContentType = ChestContentTypes.ManyCards;

                var cardId = bonus.GetInt("cardId", 0);
                var unitInfo = catalog.units.FirstOrDefault(x => x.id == cardId);
                if (unitInfo == null)
                {
                    Log.Trace("Card id: {0}", cardId);
                    throw new InvalidOperationException("Card not found in catalog.");
                }
                chestContent.isNovelty = bonus.GetBoolean("isNovelty", false);
                chestContent.Card = unitInfo;
            }
            // This check runs after the card branch, so only a bonus whose res could not be read
            // as a content type reaches the throw.
            if (chestContent.ChestContentType == ChestContentTypes.None)
            {
                Log.Trace("Bonus: {0}", bonus);
                throw new InvalidOperationException("Cant parse bonus");
            }
            return chestContent;
        }
    }
}
