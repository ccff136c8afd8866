/*
 * Client-side copy of the player's deck list, kept in sync with the server. Requests go out
 * through the communicator, and replies arrive as notifications. "client.user.deck.info" replaces
 * the decks array and raises OnDecksUpdate. "client.user.deck.crudState" reacts to a create,
 * update or delete by requesting the list again. "client.user.deck.crudError" raises OnError.
 * decks stays null until the first info notification arrives.
 */
using System;
using Model.Profile;
using Networking;
using User;

namespace Model.Impl.Profile
{
    public class UserDeckController : IUserDeckController
    {
        protected enum                  DeckAction { Create, Update, Delete };
        public event Action<int>        OnDeckCreate = delegate { };

        public event Action             OnDecksUpdate = delegate { };
        public event Action             OnError = delegate { };
        public IUserDeck[]              decks { get; private set; }

        private readonly ICommunicator              _communicator;
        private readonly JsonRpcNotificationsHandler _handler;

        public UserDeckController(ICommunicator communicator)
        {
            _handler = new JsonRpcNotificationsHandler();
            _handler.On("client.user.deck.info", DecksHandler);
            _handler.On("client.user.deck.crudError", OnCrudError);
            _handler.On("client.user.deck.crudState", OnCrudHandler);

            _communicator = communicator;
            _communicator.Subscribe(_handler);
        }

		public void UpdateOrCreateDeck(IUserDeck deck)
        {
			// A negative id marks a deck not yet saved on the server, so it is created; zero or a
			// positive id is updated in place.
			if (deck.id >= 0)
            {
                _communicator.Send("user.deck.update",
                    new { iddeck = deck.id, title = deck.title, factionId = deck.factionId, heroId = deck.heroId, units = deck.units });
            }
            else
            {
                _communicator.Send("user.deck.create",
                    new { title = deck.title, factionId = deck.factionId, heroId = deck.heroId, units = deck.units });
            }

            // Requests the full list right away; the later crudState notification triggers another
            // request as well.
            RequestDecksInfo();
        }

        public void SetDeckAsCurrent(int id)
        {
            _communicator.Send("user.deck.current", new { iddeck = id });
        }

        public IUserDeck GetDeckById(int id)
        {
            if (decks != null)
            {
                for (int i = 0; i < decks.Length; i++)
                {
                    if (decks[i].id == id)
                        return decks[i];
                }
            }

            return null;
        }

        public IUserDeck GetCurrentDeck(IUserProfileController profileController)
        {
            if (profileController == null) return null;
            return GetDeckById(profileController.profile.currentDeckId);
        }

        public void DeleteDeck(int id)
        {
            _communicator.Send("user.deck.delete", new { iddeck = id });
        }

        public void RequestDecksInfo()
        {
            _communicator.Send("user.deck.show", null);
        }

        /// <summary>
        /// Must be called after the first deck list has arrived. With an empty list, no deck is
        /// made current.
        /// </summary>
        public void SetFirstAsCurrent()
        {
            if (decks.Length > 0)
            {
                SetDeckAsCurrent(decks[0].id);
            }
        }

        public void CreateDefaultDeck()
        {
            _communicator.Send("user.deck.default", null);
        }

        void DecksHandler(NorleTia.ObjectOrArray obj)
        {
            decks = UserDeck.GetDecks(obj);
            OnDecksUpdate.Fire();
        }

        void OnCrudHandler(NorleTia.ObjectOrArray obj)
        {
            int deckId = obj.GetInt("idDeck");
            string deckAction = obj.GetString("operation");

            // DeckAction.Create is the fallback for an unrecognised operation string, so such a
            // notification is handled as a creation and fires OnDeckCreate.
            switch (deckAction.GetValueByLowerCaseString(DeckAction.Create))
            {
                case DeckAction.Create:
                    OnDeckCreate.Fire(deckId);
                    RequestDecksInfo();
                    break;
                case DeckAction.Update:
                    RequestDecksInfo();
                    break;
                case DeckAction.Delete:
                    RequestDecksInfo();
                    break;
            }
        }

        void OnCrudError(NorleTia.ObjectOrArray _)
        {
            OnError.Fire();
        }
    }
}
