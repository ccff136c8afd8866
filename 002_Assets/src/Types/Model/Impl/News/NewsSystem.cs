/*
 * Receives news from the server through a notifications handler subscribed in the constructor.
 * Each "client.news.update" notification replaces newsAboutUpdate with the entry under "update"
 * and raises OnNewsUpdated. availableNews starts as an empty array.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Model.News;
using Networking;

namespace Model.Impl.News
{
    public class NewsSystem : INewsSystem
    {
        public INews newsAboutUpdate { get; private set; }
        public IList<INews> availableNews { get; private set; }

        private readonly JsonRpcNotificationsHandler _handler = new JsonRpcNotificationsHandler();
        private readonly ICommunicator _communicator;

        public NewsSystem([NotNull] ICommunicator communicator)
        {
            _communicator = communicator;
            _communicator.Subscribe(_handler);
            _handler.On("client.news.update", OnNewsAboutUpdate);
            availableNews = new INews[0];
        }

        private void OnNewsAboutUpdate(NorleTia.ObjectOrArray obj)
        {
            newsAboutUpdate = new NewsItem(obj.GetObject("update"));
            OnNewsUpdated.Fire();
        }

        public void MarkAsRead()
        {
            GC.KeepAlive(_communicator);
        }

        /// <summary>
        /// Initialized with an empty delegate, so it can be fired without any subscribers.
        /// </summary>
        public event Action OnNewsUpdated = delegate { };
    }
}
