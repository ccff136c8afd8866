/*
 * A disposable battle request that can be started plainly or against a PVE opponent, or cancelled.
 * It reports acceptance, with the active battle info, or cancellation through its two events.
 */
using System;

namespace Model
{
    public interface IBattleRequest : IDisposable
    {
        IActiveBattleInfo activeBattleInfo { get; }

        IBattleContext context { get; }

        void CancelRequest();

        void StartRequest();

        void StartPVERequest(IPVEOpponent opponent);

        event Action<IActiveBattleInfo> RequestAccepted;
        event Action RequestCancelled;
    }
}
