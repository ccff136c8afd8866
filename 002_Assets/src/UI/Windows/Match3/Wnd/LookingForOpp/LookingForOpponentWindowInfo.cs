/*
 * Read-only descriptor for the matchmaking window. It carries the user's faction, the pending
 * battle request, the requestor used for cancelling and scene readiness, and the callback that
 * starts battle loading. It is urgent and single.
 */
namespace UI.Windows.Match3.Wnd.LookingForOpp
{
    using System;
    using UI.Common;
    using Model;

    public class LookingForOpponentWindowInfo : NorleTia.WinSystem.BaseWindowInfo
    {
        public readonly EFaction userFaction;
        public readonly IBattleRequest request;
        public readonly Action loadBattleCallback;
        public readonly global::Components.StartBattle.BattleRequestor startBattleProcess;

        public LookingForOpponentWindowInfo(EFaction userFaction, IBattleRequest request, global::Components.StartBattle.BattleRequestor startBattleProcess, Action loadCallback)
        {
            this.startBattleProcess = startBattleProcess;
            this.loadBattleCallback = loadCallback;
            this.userFaction = userFaction;
            this.request = request;
        }

        public override NorleTia.WinSystem.WindowType windowType => (M3WindowType)EWindowType.LookingForOpponent;
        public override bool isUrgent => true;
        protected override bool isSingle => true;
    }
}
