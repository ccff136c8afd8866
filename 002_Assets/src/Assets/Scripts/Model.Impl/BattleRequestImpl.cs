/*
 * Manages a player's request to enter a battle over the communicator. StartRequest and
 * StartPVERequest send start messages, CancelRequest withdraws a PvP request, and the server's
 * active-battle notification completes the request. The active battle info lives in a
 * BattleContext, so the request and its context share one value. StartRequest and CancelRequest
 * are allowed only while no info is set. When info arrives, a per-user battle counter in
 * UserSettings is raised and RequestAccepted fires; Dispose releases the context and detaches the
 * handler from the communicator.
 */
using System;
using NorleTia;
using JetBrains.Annotations;
using Networking;

namespace Model.Impl
{
    public class BattleRequest : IBattleRequest
    {
        const string CLIENT_BATTLE_BATTLEACTIVEINFO = "client.battle.battleActiveInfo";
        const string SETTINGS_BATTLE_COUNTER_KEY = "battleCounter";


        readonly JsonRpcNotificationsHandler _notificationsHandler = new JsonRpcNotificationsHandler();
        readonly BattleContext _battleContext;
        private readonly ICommunicator _communicator;
        readonly UserSettings _userSettings;
        private ICatalog _catalog;

        public BattleRequest([NotNull] ICommunicator communicator, [NotNull] ICatalog catalog, UserSettings userSettings)
        {
            if (communicator == null)
                throw new ArgumentNullException("communicator");
            if (catalog == null)
                throw new ArgumentNullException("catalog");

            _catalog = catalog;
            _userSettings = userSettings;
            _battleContext = new BattleContext(communicator, catalog);
            _notificationsHandler.On(CLIENT_BATTLE_BATTLEACTIVEINFO, OnActiveBattleInfo);

            _communicator = communicator;
            _communicator.Subscribe(_notificationsHandler);
        }

        /// <summary>
        /// Resumes an already known battle: the info is set up front and the active-battle handler
        /// is switched off, so later notifications of that name are not handled by this instance.
        /// </summary>
        public BattleRequest([NotNull] ICommunicator communicator, [NotNull] ICatalog catalog, [NotNull] IActiveBattleInfo activeBattleInfo, UserSettings userSettings)
            : this(communicator, catalog, userSettings)
        {
            if (activeBattleInfo == null)
                throw new ArgumentNullException("activeBattleInfo");

            this.activeBattleInfo = activeBattleInfo;
            _notificationsHandler.Off(CLIENT_BATTLE_BATTLEACTIVEINFO);
        }

        public IActiveBattleInfo activeBattleInfo
        {
            get { return _battleContext.activeBattleInfo; }
            set { _battleContext.activeBattleInfo = value; }
        }

        public IBattleContext context
        {
            get { return _battleContext; }
        }

        public void CancelRequest()
        {
            // Once battle info is set the match is accepted, so cancelling throws; listeners hear
            // RequestCancelled before the cancel message is sent.
            if (activeBattleInfo != null)
                throw new InvalidOperationException("Request already applyed!");

            RequestCancelled.Fire();

            _communicator.Send("battle.start.pvp.cancel");
        }

        public void StartRequest()
        {
            if (activeBattleInfo != null)
                throw new InvalidOperationException("Already started!");

            _communicator.Send(
                "battle.start.pvp.request",
                new {ratingType = "pvp_rating"});
        }

        public void StartPVERequest([NotNull] IPVEOpponent opponent)
        {
            if (opponent == null)
                throw new ArgumentNullException("opponent");

            // Unlike StartRequest there is no active-battle check here; the opponent's id is the
            // only argument sent.
            _communicator.Send("battle.start.pve.start", new {opponentId = opponent.id});
        }

        public event Action<IActiveBattleInfo> RequestAccepted;
        public event Action RequestCancelled;

        public void Dispose()
        {
            if (_battleContext != null)
                _battleContext.Dispose();

            _communicator.Unsubscribe(_notificationsHandler);
        }

        void OnActiveBattleInfo(ObjectOrArray obj)
        {
            Log.Trace("[BR] OnActiveBattleInfo");

            var newInfo = new ActiveBattleInfo(obj, _catalog);
            // A notification with the same gameId replaces the stored info and still raises the
            // counter; a different gameId throws and leaves the old info in place.
            if (activeBattleInfo != null && newInfo.gameId != activeBattleInfo.gameId)
                throw new InvalidOperationException("Already has active battle!");

            UpdateBattleCounter();

            activeBattleInfo = newInfo;
            RequestAccepted.Fire(activeBattleInfo);
        }


        /// <summary>
        /// The counter is stored as a string: a missing value becomes "1", and "4" is parsed,
        /// raised and stored as "5". A non-numeric value makes int.Parse throw, and checked makes
        /// an increment past int.MaxValue throw OverflowException instead of wrapping to a
        /// negative.
        /// </summary>
        private void UpdateBattleCounter()
        {
            var counter = _userSettings.GetValue(SETTINGS_BATTLE_COUNTER_KEY, null);
            if (counter == null) counter = "1";
            else
            {
                int intCounter = int.Parse(counter);
                checked
                {
                    ++intCounter;
                }
                counter = intCounter.ToString();
            }
            _userSettings.SetValue(SETTINGS_BATTLE_COUNTER_KEY, counter);
        }


    }
}
