/*
 * Sends one exception record as a "system.exception.create" message through the communicator, but
 * only once it is connected and has a created user. Otherwise it throws, so callers check isReady
 * first, as the buffer's worker does.
 */
namespace ErrorHandling
{
    using System;
    using System.Collections.Generic;

    using NorleTia.ErrorHandling;
    using JetBrains.Annotations;
    using Model;

    public class ExceptionInfoSender : IExceptionSender
    {
        #region Fields

        private readonly ICommunicator _communicator;

        #endregion

        #region Constructors

        /// <summary>
        /// Fails fast on a null communicator, since isReady and SendException dereference it.
        /// </summary>
        public ExceptionInfoSender([NotNull] ICommunicator communicator)
        {
            if (communicator == null)
                throw new ArgumentNullException("communicator");

            _communicator = communicator;
        }

        #endregion

        #region Properties

        public bool isReady
        {
            get { return _communicator.isConnected && _communicator.userInfo.isUserCreated; }
        }

        #endregion

        #region Public methods

        public void SendException(Dictionary<string, object> data)
        {
            if (!isReady)
                throw new InvalidOperationException("Network systen is not ready");

            _communicator.Send("system.exception.create", data);
        }

        #endregion

    }
}
