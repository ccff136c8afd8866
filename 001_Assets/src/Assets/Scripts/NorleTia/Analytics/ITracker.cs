/*
 * The analytics events a tracker must accept: user id, social login, level-ups, goals, tutorial
 * completion, screen views and in-app purchases.
 */
namespace NorleTia
{
    public interface ITracker
    {
        void SetUserId(string userId);
        void SocialLogin(string socialNetworkShortName, string socialNetworkUserId, string socialNetworkUserName);
        void LevelUp(int level);
        void PlayerReachGoal();
        void TutorialComplete();
        void ShowScreen(string screen);
        void InAppPurchase(string name, int quantity, float revenue, string currency, string transactionId);
    }
}
