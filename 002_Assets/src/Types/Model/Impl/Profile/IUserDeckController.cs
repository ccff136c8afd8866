/*
 * User decks: request info, create or update, delete, make one current by id or the first, create
 * a default; GetCurrentDeck needs the profile controller. Events give a created deck's id, deck
 * updates and errors.
 */
using System;
using User;

namespace Model.Profile
{
    public interface IUserDeckController
    {
        event Action<int> OnDeckCreate;
        event Action OnDecksUpdate;
        event Action OnError;

        IUserDeck[] decks { get; }

        void UpdateOrCreateDeck(IUserDeck deck);

        void SetDeckAsCurrent(int id);

        IUserDeck GetCurrentDeck(IUserProfileController profileController);

        void DeleteDeck(int id);

        void RequestDecksInfo();

        void SetFirstAsCurrent();

        void CreateDefaultDeck();
    }
}
