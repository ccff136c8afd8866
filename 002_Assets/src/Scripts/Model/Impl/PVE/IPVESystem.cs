/*
 * Exposes readiness and PvE state, opponent change and selection calls, and an event passing the
 * system itself on state change.
 */
using System;

namespace Model
{
    public interface IPVESystem
    {
        bool isReady { get; }

        IPVEState state { get; }

        void ChangeOpponent(IPVEOpponent opponent);

        void SetCurrentOpponent(IPVEOpponent opponent);

        event Action<IPVESystem> OnStateChanged;
    }
}
