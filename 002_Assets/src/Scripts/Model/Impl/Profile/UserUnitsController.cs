/*
 * Loads the player's unit collection from the server and exposes it as an immutable snapshot.
 * RequestUnits sends the request, and the reply comes back as a "client.user.collection.units"
 * notification. UnitsHandler then builds a new UserUnits from it, resolving each unit against the
 * catalogue, and raises OnUnitsUpdated. Reading userUnits before the first reply throws, so
 * callers check isReady or wait for the event. The nested types parse each faction's sell prices
 * for surplus cards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorleTia;
using NorleTia.JSON;
using JetBrains.Annotations;
using Model.Profile;
using Networking;
using User;

namespace Model.Impl.Profile
{
    public class UserUnitsController : IUserUnitsController
    {
        private readonly ICatalog _catalogue;
        private readonly ICommunicator _communicator;
        private IUserUnits _userUnits;

        public UserUnitsController([NotNull] ICommunicator communicator, [NotNull] ICatalog catalogue)
        {
            if (communicator == null)
                throw new ArgumentNullException("communicator");
            if (catalogue == null)
                throw new ArgumentNullException("catalogue");

            // Only the communicator subscription keeps this handler reachable; the controller
            // holds no reference to it.
            JsonRpcNotificationsHandler handler = new JsonRpcNotificationsHandler();
            handler.On("client.user.collection.units", UnitsHandler);
            _communicator = communicator;
            _catalogue = catalogue;
            _communicator.Subscribe(handler);
        }

        public event Action OnUnitsUpdated;

        public IUserUnits userUnits
        {
            get
            {
                // Stays null until the first units notification, which is why reading it throws
                // until then.
                if (_userUnits == null)
                    throw new InvalidOperationException("Data not requested.");

                return _userUnits;
            }
        }

        public void RequestUnits()
        {
            _communicator.Send(methodName: "user.collection.unit");
        }

        /// <summary>
        /// The cast holds because UserUnits builds every entry as UserUnitItemInfo; the call throws
        /// the same InvalidOperationException as userUnits when no data has been loaded.
        /// </summary>
        public void ResetNewFlagFor(int unitId)
        {
            ((UserUnitItemInfo)userUnits.GetItemById(unitId)).ResetNewFlag();
        }

        public bool isReady
        {
            get { return _userUnits != null; }
        }

        private void UnitsHandler(ObjectOrArray obj)
        {
            // Each notification replaces the whole collection rather than merging into it, so
            // references to the previous snapshot stop reflecting updates.
            _userUnits = new UserUnits(obj.valueAsObject, _catalogue);
            OnUnitsUpdated.Fire();
        }

        private class UserUnits : IUserUnits
        {
            public UserUnits([NotNull] IObject obj, [NotNull] ICatalog catalog)
            {
                if (obj == null)
                    throw new ArgumentNullException("obj");
                if (catalog == null)
                    throw new ArgumentNullException("catalog");

                // Each entry is parsed against the catalogue passed in, so unit details resolve
                // when the snapshot is built.
                userUnits = obj.GetArray("list")
                               .ParseAsArray(x => new UserUnitItemInfo(x, catalog));
                excessInfo = obj.GetArray("redundantCardsPrices")
                                .ParseAsArray(x => new ExcessOfUnitsCost(x));
            }

            public IExcessOfUnitsCost[] excessInfo { get; private set; }

            public IEnumerator<IUserUnitItemInfo> GetEnumerator()
            {
                return userUnits.AsEnumerable().GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            public IUserUnitItemInfo[] userUnits { get; private set; }

            /// <summary>
            /// One faction's prices for surplus cards, read from an element of
            /// "redundantCardsPrices".
            /// </summary>
            private class ExcessOfUnitsCost : IExcessOfUnitsCost
            {
                public ExcessOfUnitsCost([NotNull] IObject obj)
                {
                    if (obj == null) throw new ArgumentNullException("obj");
                    factionId = obj.GetInt("factionId");
                    // Sorted by rarity in ascending order, so index 0 holds the lowest rarity the
                    // server listed for the faction, whatever order the server sent.
                    excessOfUnitsCost = obj.GetArray("redundantCardsPrice")
                                           .ParseAsArray(x => new ExcessOfUnitsCostInFaction(x))
                                           .OrderBy(x => x.rarity)
                                           .ToArray();
                }
                public int factionId { get; private set; }

                public IExcessOfUnitsCostInFaction[] excessOfUnitsCost { get; private set; }

                private class ExcessOfUnitsCostInFaction : IExcessOfUnitsCostInFaction
                {
                    public ExcessOfUnitsCostInFaction([NotNull] IObject obj)
                    {
                        if (obj == null) throw new ArgumentNullException("obj");
                        rarity = obj.GetInt("rarity");
                        cardsCount = obj.GetInt("count");
                        // Read from the "dust" field: the amount paid for selling the surplus
                        // cards of this rarity.
                        sellPriceInDust = obj.GetInt("dust");
                    }

                    public int rarity { get; private set; }

                    public int cardsCount { get; private set; }

                    public int sellPriceInDust { get; private set; }
                }
            }
        }
    }
}
