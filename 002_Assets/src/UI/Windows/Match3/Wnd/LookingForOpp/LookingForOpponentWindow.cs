/*
 * Full-screen, cross-scene matchmaking window driven by an Animator. On show it resets the
 * animation, shows the user's faction art and waits for the battle request to be accepted.
 * Acceptance marks the opponent as found and queries battle state. The state reply shows the
 * opponent's faction and fires the opponent-found trigger. OnOpponentAnimationFinished starts
 * battle loading. When the battle scene reports ready, a trigger fires one second later, and
 * OnStartBattleAnimationFinished closes the window. OnClose resets the found flag and detaches the
 * timer and event handlers.
 */
namespace UI.Windows.Match3.Wnd.LookingForOpp
{
    using global::Components.StartBattle;
    using Model;
    using UnityEngine;

    public class LookingForOpponentWindow : Window
    {
        protected override EWindowType WindowType => EWindowType.LookingForOpponent;
        public override bool isWholeScreenWindow => true;
        public override bool isNeedToUseBlur => false;
        public override bool crossSceneWindow => true;

        private const string RESET_TRIGGER = "reset";
        private const string OPPONENT_FOUND_TRIGGER = "opponentFound";
        private const string BATTLE_SCENE_LOADED_TRIGGER = "battleLoaded";

        [SerializeField]
        protected Animator _animator;
        [SerializeField]
        protected GameObject _userKnightsContainer;
        [SerializeField]
        protected GameObject _userAcademyContainer;
        [SerializeField]
        protected GameObject _opponentKnightsContainer;
        [SerializeField]
        protected GameObject _opponentAcademyContainer;

        private LookingForOpponentWindowInfo _windowInfo;
        private bool _isOpponentFound;

        protected override void onShow(NorleTia.WinSystem.BaseWindowInfo info)
        {
            base.onShow(info);

            // Rebind before the reset trigger, so a reused window starts the animator from its
            // default state.
            _animator.Rebind();
            _animator.SetTrigger(RESET_TRIGGER);
            // The info must be a LookingForOpponentWindowInfo; the lines below read it without a
            // null check.
            _windowInfo = info as LookingForOpponentWindowInfo;

            _userAcademyContainer.SetActive(_windowInfo.userFaction == UI.Common.EFaction.Academy);
            _userKnightsContainer.SetActive(_windowInfo.userFaction == UI.Common.EFaction.Knights);

            _windowInfo.request.RequestAccepted += HandleOpponentFound;
            _windowInfo.startBattleProcess.OnBattleSceneReady += HandleSceneReady;
        }

        protected override void OnClose()
        {
            _isOpponentFound = false;

            Singleton<Timer>.instance.Remove(HandleSceneReady);

            _windowInfo.request.RequestAccepted -= HandleOpponentFound;
            _windowInfo.request.context.events.OnBattleState -= SetOpponentData;
            _windowInfo.startBattleProcess.OnBattleSceneReady -= HandleSceneReady;
        }

        public void CancelRequest()
        {
            // Cancelling is refused when the requestor disallows it or once an opponent is found.
            // TryClose goes through here too, so in those cases the window stays open.
            if (!_windowInfo.startBattleProcess.canCancel)
            {
                return;
            }

            if (_isOpponentFound)
            {
                return;
            }

            _windowInfo.startBattleProcess.StopBattleRequest();
            Close();
        }

        public override void TryClose()
        {
            CancelRequest();
        }

        public void OnOpponentAnimationFinished()
        {
            // Fires the load callback from the window info. Nothing else in this window starts
            // battle loading.
            _windowInfo.loadBattleCallback.Fire();
        }

        public void OnStartBattleAnimationFinished()
        {
            Close();
        }

        private void HandleOpponentFound(IActiveBattleInfo activeBattleInfo)
        {
            _isOpponentFound = true;
            // The opponent's faction comes from the battle state reply, which SetOpponentData
            // handles.
            _windowInfo.request.context.QueryBattleState();
            _windowInfo.request.context.events.OnBattleState += SetOpponentData;
            Audio.M3AudioController.PlayEvent(Audio.EAudioEventTag.EnemyFound);
        }

        private void SetOpponentData(IBattleState battleState)
        {
            // Unsubscribes first, so only the first battle state reply updates the window.
            _windowInfo.request.context.events.OnBattleState -= SetOpponentData;

            _opponentAcademyContainer.SetActive(
                UI.Common.ViewConstants.GetFactionById(battleState.opponent.hero.idFaction) == UI.Common.EFaction.Academy);

            _opponentKnightsContainer.SetActive(
                UI.Common.ViewConstants.GetFactionById(battleState.opponent.hero.idFaction) == UI.Common.EFaction.Knights);

            _animator.SetTrigger(OPPONENT_FOUND_TRIGGER);
        }

        private void HandleSceneReady()
        {
            // The scene-loaded trigger fires one second after the scene reports ready.
            Singleton<Timer>.instance.AddDelayCall(() =>
            {
                _animator.SetTrigger(BATTLE_SCENE_LOADED_TRIGGER);
            }, 1f);
        }
    }
}
