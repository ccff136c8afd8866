/*
 * Builds the exception logger used to report errors. CreateLogger chains a file-backed
 * ExceptionsStorage and a communicator-backed ExceptionInfoSender into an ExceptionsBuffer, and
 * hands it to the base ExceptionLogger along with the version and repeat limits. The private
 * constructor registers StaticExceptionsProcessor through Initialize, and Dispose undoes this
 * after disposing the base and the buffer.
 */
namespace ErrorHandling
{
    using System;

    using NorleTia;
    using NorleTia.ErrorHandling;
    using JetBrains.Annotations;
    using Model;
    using UnityEngine;

    public class ErrorLogger : ExceptionLogger
    {
        #region Fields

        [NotNull]
        readonly ExceptionsBuffer _buffer;

        #endregion

        #region Constructors

        ErrorLogger([NotNull] ExceptionsBuffer buffer, string gameVersion, int maxSameExceptionCountInPeriod,
            int sameExceptionPeriod, [CanBeNull] ILogFilter logFilter = null)
            : base(buffer, gameVersion, maxSameExceptionCountInPeriod, sameExceptionPeriod, logFilter)
        {
            _buffer = buffer;

            Initialize(StaticExceptionsProcessor);

            // Reads DeviceId.id during construction; the value itself is not used.
            GC.KeepAlive(DeviceId.id);
        }

        #endregion

        #region Public static methods

        [NotNull]
        public static ErrorLogger CreateLogger(string gameVersion, [NotNull]ICommunicator communicator, string fileName = "errors.json", int maxSameExceptionCountInPeriod = 5, int sameExceptionPeriod = 60)
        {
            var storage = new ExceptionsStorage(fileName);

            var sender = new ExceptionInfoSender(communicator);

            var buffer = new ExceptionsBuffer(sender, storage);

            var ret = new ErrorLogger(buffer, gameVersion, maxSameExceptionCountInPeriod, sameExceptionPeriod);

            return ret;
        }

        #endregion

        #region Class Methods

        /// <summary>
        /// Forwards only the message and stack trace, reported as LogType.Exception; the bool
        /// argument is ignored.
        /// </summary>
        void StaticExceptionsProcessor(Exception e, bool unused)
        {
            SendError(e.Message, e.StackTrace, LogType.Exception);
        }

        #endregion

        #region Public methods

        public override void Dispose()
        {
            base.Dispose();
            _buffer.Dispose();
            Initialize(null);
        }

        #endregion
    }
}
