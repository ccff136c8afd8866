/*
 * The user's profile: id, name, level, soft and hard money, split, arena, cups, current deck,
 * journey step, language, dust amounts keyed by faction id, tester and PvP flags. UpdateData takes
 * another profile; the update event passes the profile.
 */
using System;
using System.Collections.Generic;

namespace Model.Profile
{
    public interface IUserProfile
    {
        event Action<IUserProfile> OnUserProfileUpdate;

        long id { get; }
        string name { get; }
        int level { get; }

        long moneySoft { get; }
        long moneyHard { get; }
        int splitId { get; }
        int arenaId { get; }
        int cups { get; }
        int currentDeckId { get; }

        int journeyStepId { get; }

        string lang { get; }

        Dictionary<int, long> dustsByFaction { get; }

        bool isTester { get; }
        bool isPVPAllowed { get; }

        void UpdateData(IUserProfile profileData);
    }
}
