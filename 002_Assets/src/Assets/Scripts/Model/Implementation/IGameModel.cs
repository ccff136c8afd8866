/*
 * The root of the game's model: one object that gives access to the user, profile, journey,
 * communicator, catalog, events, configuration, views, news, PVE, purchases, asset bundles,
 * localization, settings and tutorials. It also creates and clears the battle request and runs
 * user creation and session start as enumerators. It restarts with an error, pends a Match3 task
 * together with a result consumer and toggles silent reconnect. Its events cover restart, the end
 * of initialization and battle start.
 */
using System;
using System.Collections;
using M3.AI.API;
using Model.Bank;
using Model.Events;
using Model.Journey;
using Model.News;
using Model.Profile;
using NorleTia.AssetsManager;
using Tutorial.Base;

namespace Model
{
    public interface IGameModel : IDisposable
    {
        IUserInfo userInfo { get; }

        OptionsMenuSettings optionsMenuSettings { get; }

        IUserProfileController profileController { get; }

        IJourneyController journeyController { get; }

        ICommunicator communicator { get; }

        ICatalog catalog { get; }

        IEventManager eventManager { get; }

        IConfig configuration { get; }

        IViewController viewController { get; }

        INewsSystem newsSystem { get; }

        IPVESystem pveSystem { get; }

        IPurchaseConfig purchaseConfig { get; }

        IBattleRequest activeBattleRequest { get; }

        IAssetBundleManager assetBundleManager { get; }

        ILocalizationController localizationController { get; }

        IUserSettings userSettings { get; }

        TutorialSystem<IGameModel> tutorialSystem { get; }

        event Action OnRestart;
        event Action OnInitComplete;
        event Action OnBattleStarted;

        IBattleRequest CreateBattleRequest();

        IEnumerator CreateNewUser();

        IEnumerator StartSession();

        void ClearBattleRequest();

        void RestartWithError(string error);

        void PendMatch3TaskForSolve(ITask task, IResultConsumer result);

        void SetAllowanceForSilentReconnect(bool silentReconnectIsAllowed);
    }
}
