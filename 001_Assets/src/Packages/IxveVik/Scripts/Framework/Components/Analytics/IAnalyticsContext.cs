/*
 * Read-only facts that analytics needs: app version, readiness, user id, tester flag and the
 * active network.
 */
namespace NorleTia.Components.Analytics
{
    public interface IAnalyticsContext
    {
        string appVersion { get; }
        bool isReady { get; }
        string userId { get; }
        bool isTester { get; }
        string activeNetwork { get; }
    }
}
