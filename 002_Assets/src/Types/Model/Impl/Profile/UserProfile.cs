/*
 * Player profile parsed from a server object. The constructor reads identity, currencies, league
 * data, the current deck, the journey step, language, flags and per-faction dust amounts.
 * UpdateData copies a newer profile's values into this instance and raises OnUserProfileUpdate.
 * Holders of this object therefore see changes without replacing it.
 */
using Model.Profile;
using System;
using NorleTia;
using JetBrains.Annotations;
using System.Collections.Generic;

namespace Model.Impl.Profile
{
    public class UserProfile : IUserProfile
    {
        public event Action<IUserProfile>   OnUserProfileUpdate = delegate { };

        public long id { get; private set; }
        public string name { get; private set; }
        public int level { get; private set; }

        public long moneySoft { get; private set; }
        public long moneyHard { get; private set; }
        public int splitId { get; private set; }
        public int arenaId { get; private set; }
        public int cups { get; private set; }
        public int currentDeckId { get; private set; }

        /// <summary>
        /// Filled from the server's "journeyStage" field. JourneyController treats values above
        /// zero as an active step.
        /// </summary>
        public int journeyStepId { get; private set; }

        public string lang { get; private set; }

        public Dictionary<int, long> dustsByFaction { get; private set; }

        public bool isTester { get; private set; }
        public bool isPVPAllowed { get; private set; }

        public UserProfile([NotNull] IObject obj)
        {
            if (obj == null) throw new ArgumentNullException("obj");

            id = obj.GetInt64("id");
            name = obj.GetString("name");
            lang = obj.GetString("lang");
            moneySoft = obj.GetInt64("moneySoft");
            moneyHard = obj.GetInt64("moneyHard");
            splitId = obj.GetInt("idSplit");
            arenaId = obj.GetInt("idArena");
            cups = obj.GetInt("cups");
            level = obj.GetInt("level");
            journeyStepId = obj.GetInt("journeyStage");
            IArray dustsArray = obj.GetArray("dusts");
            // A missing deck id defaults to 0, which UserProfileController treats as having no
            // current deck.
            currentDeckId = obj.GetInt("currentDeckId", 0);
			// Flags arrive as integers: any non-zero value means true, and a missing value means
			// false.
			isTester = obj.GetInt ("isTester", 0) != 0;
            isPVPAllowed = obj.GetInt("isPVPAllowed", 0) != 0;

            dustsByFaction = new Dictionary<int, long>();
            // A profile without a dusts array ends up with an empty dictionary rather than null.
            if (dustsArray != null)
            {
                for (int i = 0; i < dustsArray.Count; i++)
                {
                    IObject dust = dustsArray.GetObject(i);

                    int factionId = dust.GetInt("factionId");
                    long amount = dust.GetInt64("amount");

                    // A second entry for the same faction throws instead of overwriting the first
                    // amount.
                    if (dustsByFaction.ContainsKey(factionId))
                    {
                        throw new Exception("duplicate factionId in dusts array");
                    }

                    dustsByFaction.Add(factionId, amount);
                }
            }
        }

        public void UpdateData(IUserProfile profileData)
        {
            // Every field except id is replaced, and dustsByFaction takes the other profile's
            // dictionary by reference.
            name = profileData.name;
            lang = profileData.lang;
            level = profileData.level;
            moneySoft = profileData.moneySoft;
            moneyHard = profileData.moneyHard;
            splitId = profileData.splitId;
            arenaId = profileData.arenaId;
            cups = profileData.cups;
            currentDeckId = profileData.currentDeckId;
            dustsByFaction = profileData.dustsByFaction;
            isTester = profileData.isTester;
            isPVPAllowed = profileData.isPVPAllowed;
            journeyStepId = profileData.journeyStepId;

            // Raised after all fields are set, so handlers see a consistent profile.
            OnUserProfileUpdate.Fire(this);
        }
    }
}
