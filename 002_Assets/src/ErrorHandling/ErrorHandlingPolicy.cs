/*
 * Error policy for asset bundle and manifest downloads that only logs. The request lifecycle hooks
 * and OnInitSuccess do nothing, every download, empty-manifest, parse and deserialization error
 * callback logs and returns true, and the wait between tries is a fixed 10 seconds. The
 * ErrorHandler passed to the constructor is not stored.
 */
namespace ErrorHandling
{
    using System;

    using NorleTia;
    using NorleTia.AssetsManager;

    using JetBrains.Annotations;

    [UsedImplicitly]
    public class ErrorHandlingPolicy : IErrorHandlingPolicy
    {
        #region Constructors

        public ErrorHandlingPolicy([UsedImplicitly] ErrorHandler errorHandler)
        {
        }

        #endregion

        #region Public methods

        public void OnBeginRequest(string url)
        {
        }

        public void OnEndRequest([CanBeNull] string url, [CanBeNull] string errorOrNull)
        {
        }

        public void OnRequestProgress([CanBeNull] string url, float progress)
        {
        }

        /// <summary>
        /// Constant 10 seconds, no matter how many attempts have failed.
        /// </summary>
        public float GetSecondsToWaitBeforeNextTry()
        {
            return 10.0f;
        }

        public bool OnBundleDownloadError([NotNull] string url, [NotNull] string error)
        {
            Log.Error("[ABM] OnBundleDownloadError {0} error:{1}", url, error);

            return true; //Try again
        }

        public bool OnManifestDownloadError([NotNull] string url, [CanBeNull] string error)
        {
            Log.Error("[ABM] OnManifestDownloadError {0} error:{1}", url, error);

            return true; //Try again
        }

        public bool OnManifestFileEmpty(string url)
        {
            Log.Error("[ABM] OnManifestFileEmpty {0} ", url);

            return true;//Try again
        }

        /// <summary>
        /// Only the URL is logged; jsonText and parseError are ignored, and the same holds for the
        /// deserialization callback below.
        /// </summary>
        public bool OnManifestParseError([NotNull] string url, [CanBeNull] string jsonText, [NotNull] Exception parseError)
        {
            Log.Error("[ABM] OnManifestParseError {0} ", url);

            return true; //Try again
        }

        public bool OnManifestDeserializationError([NotNull] string url, [CanBeNull] string jsonText, [NotNull] Exception deserializeError)
        {
            Log.Error("[ABM] OnManifestDeserializationError {0} ", url);

            return true; //Try again
        }

        public void OnInitSuccess()
        {
        }

        #endregion
    }
}
