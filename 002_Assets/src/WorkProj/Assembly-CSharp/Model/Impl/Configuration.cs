/*
 * Holds the latest configuration sent by the server and rebuilds it whenever a
 * "client.system.config" notification arrives. The constructor subscribes a notifications handler
 * to the model's communicator and routes that message to OnConfigChanged. UpdateConfig only sends
 * the "system.config" request, and the properties change only when the notification is handled.
 * Until the first notification arrives, all four properties stay null.
 */
using System;
using System.Collections;
using NorleTia;
using Networking;
using JetBrains.Annotations;
using Model.Config;
using Model.Impl.Config;

namespace Model.Impl
{
    public class Configuration : IConfig
    {
        #region IConfig

        public IDeckConfig deck { get; private set; }
        public IChestsConfig chest { get; private set; }
        public IBattleConfig battle { get; private set; }
        public int[] startEpicUnits { get; private set; }

        #endregion

        private readonly IGameModel _model;
        private readonly JsonRpcNotificationsHandler _notifications = new JsonRpcNotificationsHandler();

        public Configuration([NotNull] IGameModel model)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }
            _model = model;
            _model.communicator.Subscribe(_notifications);
            _notifications.On("client.system.config", new Action<ObjectOrArray>(OnConfigChanged));
        }

        /// <summary>
        /// All four values are replaced together from the same payload, so readers never see parts
        /// from two different notifications.
        /// </summary>
        private void OnConfigChanged(ObjectOrArray obj)
        {
            deck = new DeckConfig(obj);
            chest = new ChestsConfig(obj);
            battle = new BattleConfig(obj);
            startEpicUnits = obj.GetIntArray("startEpicUnits");
        }

        /// <summary>
        /// The send result is yielded so that a calling coroutine waits on it. No property is
        /// assigned here.
        /// </summary>
        public IEnumerator UpdateConfig()
        {
            yield return _model.communicator.SendMessage(_model.userInfo, "system.config");
        }
    }
}
