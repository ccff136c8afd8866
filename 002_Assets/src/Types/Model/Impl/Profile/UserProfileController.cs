/*
 * Owns the player's profile and the controllers for decks, units, collection and puzzles. The
 * constructor creates these sub-controllers and subscribes to "client.user.profile" notifications.
 * Init sends the initial requests, then yields each frame until isReady, which needs a profile
 * plus deck, unit and puzzle data. The first profile notification creates the profile; later ones
 * update it in place and raise OnUserLanguageUpdated when the language changes. Whenever decks
 * update, the first deck becomes current if the current deck is missing.
 */
using System.Collections;
using Model.Profile;
using Networking;
using NorleTia;
using System;
using System.Linq;
using JetBrains.Annotations;
using User;
using Model.Puzzles;
using Model.Impl.Puzzles;

namespace Model.Impl.Profile
{
    public class UserProfileController : IUserProfileController
    {
        public IUserProfile                 profile { get; private set; }
        public IUserDeckController          deckController { get; private set; }
        public UserCollectionInfo           collectionInfo { get; private set; }
        public IUserUnitsController         unitsController { get; private set; }
        public IPuzzleController            puzzleController { get; private set; }

        public bool                         isReady { get { return profile != null &&
                                                                   deckController.decks != null &&
                                                                   unitsController.isReady &&
                                                                   puzzleController.isReady; } }


        public event Action<string>         OnUserLanguageUpdated = delegate { };

        private readonly JsonRpcNotificationsHandler 	_notifs = new JsonRpcNotificationsHandler();

		public UserProfileController(IGameModel model)
		{
            _notifs.On("client.user.profile", OnUserProfile);
			model.communicator.Subscribe(_notifs);

            deckController = new UserDeckController(model.communicator);
            unitsController = new UserUnitsController(model.communicator, model.catalog);
            collectionInfo = new UserCollectionInfo(model, unitsController, this);
			puzzleController = new PuzzleController (model.communicator);

            deckController.OnDecksUpdate += CheckIfCurrentDeckAvailable;
		}

		public IEnumerator Init()
		{
			unitsController.RequestUnits();
		    puzzleController.RequestData();
			deckController.RequestDecksInfo();

			// Also waits for the profile, which Init does not request and which arrives through
			// the profile notification.
			while (!isReady)
			    yield return null;
		}

        private void OnUserProfile(ObjectOrArray obj)
        {
            if (profile == null)
            {
                profile = new UserProfile(obj);
            }
            else
            {
                // The old language is captured before UpdateData overwrites it; that is the only
                // way to detect a change.
                string curLang = profile.lang;
                profile.UpdateData(new UserProfile(obj));
                
                if (curLang != profile.lang)
                    OnUserLanguageUpdated.Fire(profile.lang);
            }
        }

        private void CheckIfCurrentDeckAvailable()
        {
            // Deck updates can arrive before the first profile notification.
            if (profile == null)
                return;
            
            int currentDeckId = profile.currentDeckId;
            // Zero means no current deck, as with a profile that lacks currentDeckId.
            if (currentDeckId == 0)
            {
                deckController.SetFirstAsCurrent();
                return;
            }

            bool currentDeckFound = deckController.decks.Any(deck => currentDeckId == deck.id);
            if (currentDeckFound)
                return;

            deckController.SetFirstAsCurrent();
        }
	}
}
