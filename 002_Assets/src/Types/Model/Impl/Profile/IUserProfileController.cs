/*
 * Entry point to the user's profile, its deck, units and puzzle controllers and collection info;
 * Init is IEnumerator-based, isReady flags readiness, and an event passes the updated language
 * string.
 */
using System;
using System.Collections;
using Model.Puzzles;
using User;

namespace Model.Profile
{
    public interface IUserProfileController
    {
        IUserProfile profile { get; }
        IUserDeckController deckController { get; }
        UserCollectionInfo collectionInfo { get; }
        IUserUnitsController unitsController { get; }
        IPuzzleController puzzleController { get; }

        bool isReady { get; }

        event Action<string> OnUserLanguageUpdated;

        IEnumerator Init();
    }
}
