/*
 * Caches the user's key/value option strings from the server and writes changes back.
 * UpdateUserSettings must run as a coroutine and its reply must arrive before GetValue or SetValue
 * is called. Both throw until OnOptions has stored the "list" object. SetValue changes the local
 * copy first and then sends the new value, without waiting for confirmation.
 */
using System;
using System.Collections;
using NorleTia;
using JetBrains.Annotations;
using Networking;

namespace Model.Impl
{
    public class UserSettings : IUserSettings
    {
        private readonly ICommunicator _communicator;
        [CanBeNull]
        private IObject _data;

        public UserSettings(ICommunicator communicator)
        {
            _communicator = communicator;
        }

        public void SetValue(string key, string value)
        {
            if (_data == null)
                throw new InvalidOperationException("Settings not initialized. Call UpdateUserSettings first.");

            _data.SetString(key, value);
            PostStringToServer(key, value);
        }

        public string GetValue(string key, string defaultValue = null)
        {
            if (_data == null)
                throw new InvalidOperationException("Settings not initialized. Call UpdateUserSettings first.");

            return _data.GetString(key, defaultValue);
        }

        public IEnumerator UpdateUserSettings()
        {
            // Yields the SendMessage result, so a coroutine caller waits up to 15 seconds for the
            // "client.user.option.listOptions" reply; OnOptions stores it.
            yield return
                _communicator.SendMessage(_communicator.userInfo, message: "user.option.list",
                    responder: "client.user.option.listOptions", parameters: null,
                    resultCallback: OnOptions,  
                    secondsTimeout: 15);
        }

        private void OnOptions(ObjectOrArray obj)
        {
            // Replaces the cached options wholesale on each reply.
            _data = obj.GetObject("list");
        }

        private void PostStringToServer(string key, string value)
        {
            // Sent without a result callback, so the local copy shows the new value even if the
            // server does not store it.
            _communicator.Send(methodName: "user.option.set", data: new {key = key, value = value});
        }
    }
}
