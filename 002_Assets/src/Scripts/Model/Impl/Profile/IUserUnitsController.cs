/*
 * Holds the user's units, a request call, a per-unit new-flag reset, readiness, and an update
 * event.
 */
using System;
using User;

namespace Model.Profile
{
    public interface IUserUnitsController
    {
        event Action OnUnitsUpdated;

        IUserUnits userUnits { get; }

        void RequestUnits();

        void ResetNewFlagFor(int unitId);

        bool isReady { get; }
    }
}
