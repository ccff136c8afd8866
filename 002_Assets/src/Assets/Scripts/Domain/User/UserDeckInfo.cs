/*
 * Joins the game model and the profile's deck controller for deck screens. The constructor
 * subscribes to the controller's update, create and error events and requests the deck list at
 * once. Each controller event is then passed on as OnUpdate, OnCreate or OnError. Reads such as
 * userDecks, currentDeckId and the deck limits go to the model on every access, and the write
 * methods pass straight through to the controller. Dispose removes the three handlers; until then
 * the controller keeps a reference to this object.
 */
using System;
using JetBrains.Annotations;
using Model;
using Model.Impl.Config;
using Model.Profile;

namespace User
{
    /// <summary> The user's decks for the deck windows, over the profile's deck and units controllers. </summary>
    public class UserDeckInfo : IDisposable
    {
        private readonly IGameModel _model;
        private readonly IUserDeckController _deckController;

        public UserDeckInfo()
            : this(Main.Game.GetModel())
        {
        }

        public UserDeckInfo([NotNull] IGameModel model)
        {
            if (model == null)
                throw new ArgumentNullException("model");

            _model = model;
            _deckController = model.profileController.deckController;
            // Handlers are attached before RequestDecksInfo, so an update raised during or after
            // that call is still forwarded.
            _deckController.OnDecksUpdate += OnDecksUpdate;
            _deckController.OnDeckCreate += OnDeckCreate;
            _deckController.OnError += OnDeckError;
            _deckController.RequestDecksInfo();
        }

        /// <summary>
        /// Each event starts with an empty delegate, so it always has a target even when nothing
        /// has subscribed.
        /// </summary>
        public event Action OnUpdate = delegate { };
        public event Action<int> OnCreate = delegate { };
        public event Action OnError = delegate { };

        public ICatalog catalogue
        {
            get { return _model.catalog; }
        }

        public IUserDeck[] userDecks
        {
            // Read on each access, so it returns whatever the controller holds at that moment.
            get { return _deckController.decks; }
        }

        public IUserUnits userUnits
        {
            get { return _model.profileController.unitsController.userUnits; }
        }

        public int currentDeckId
        {
            get { return _model.profileController.profile.currentDeckId; }
        }

        public int maxCardsInDeck
        {
            get { return _model.configuration.deck.units.total; }
        }

        public int MaxCardsByRarity(int rarity)
        {
            return _model.configuration.deck.units.MaxCountByRareIndex(rarity);
        }

        public void UpdateDeckInfo()
        {
            _deckController.RequestDecksInfo();
        }

        public void CreateOrUpdateDeck([NotNull] IUserDeck deck)
        {
            _deckController.UpdateOrCreateDeck(deck);
        }

        public void SetDeckIsCurrent(int deckId)
        {
            _deckController.SetDeckAsCurrent(deckId);
        }

        public void DeleteDeck(int deckId)
        {
            _deckController.DeleteDeck(deckId);
        }

        /// <summary>
        /// Undoes the constructor's three subscriptions so the controller stops calling into this
        /// object.
        /// </summary>
        public void Dispose()
        {
            _deckController.OnDecksUpdate -= OnDecksUpdate;
            _deckController.OnDeckCreate -= OnDeckCreate;
            _deckController.OnError -= OnDeckError;
        }

        private void OnDecksUpdate()
        {
            OnUpdate.Fire();
        }

        private void OnDeckCreate(int deckId)
        {
            OnCreate.Fire(deckId);
        }

        private void OnDeckError()
        {
            OnError.Fire();
        }
    }
}
