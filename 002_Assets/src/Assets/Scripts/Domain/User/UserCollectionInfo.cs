using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Model;
using Model.Impl.Config;
using Model.Profile;

namespace User
{
    /// <summary> The user's card collection for the collection windows, over the profile's units controller. </summary>
    public class UserCollectionInfo
    {
        private readonly IGameModel _model;
        private readonly IUserUnitsController _unitsController;
        private readonly IUserProfileController _profileController;

        public UserCollectionInfo([NotNull] IGameModel model, [NotNull] IUserUnitsController unitsController, [NotNull] IUserProfileController profileController)
        {
            if (model == null)
                throw new ArgumentNullException("model");
            if (unitsController == null)
                throw new ArgumentNullException("unitsController");
            if (profileController == null)
                throw new ArgumentNullException("profileController");

            _model = model;
            _unitsController = unitsController;
            _profileController = profileController;
            _unitsController.OnUnitsUpdated += OnUnitsUpdated;
        }

        public event Action OnUpdateCollectionInfo = delegate { };

        public bool isReady
        {
            get { return _unitsController.isReady; }
        }

        public ICatalog catalog
        {
            get { return _model.catalog; }
        }

        public IUserUnits userUnits
        {
            get { return _unitsController.userUnits; }
        }

        public void UpdateCollectionInfo()
        {
            _unitsController.RequestUnits();
        }

        public void ResetNewFlag(int unitId)
        {
            _unitsController.ResetNewFlagFor(unitId);
        }

        public int GetNewCount()
        {
            return userUnits.Count(x => x.isNew);
        }

        public int GetNewCount(int factionId)
        {
            return userUnits.Count(x => x.isNew && x.unit.factionId == factionId);
        }

        /// <summary> How many cards of the faction can be crafted from dust now. </summary>
        public int GetCraftCount(int factionId)
        {
            return catalog.units.Count(u => u.factionId == factionId
                                            && AvailableByArena(u)
                                            && u.isDustable
                                            && userUnits.GetItemCount(u.id) < MaxCardsByRarity(u.rarity)
                                            && u.buyPrice <= GetDustAmountForFaction(factionId));
        }

        public long GetDustAmountForFaction(int factionId)
        {
            return _profileController.GetDustAmountForFaction(factionId);
        }

        [NotNull]
        public IExcessOfUnitsCost GetExcessOfUnitsCost(int factionId)
        {
            return userUnits.excessInfo.First(x => x.factionId == factionId);
        }

        public int MaxCardsByRarity(int rarity)
        {
            return _model.configuration.deck.units.MaxCountByRareIndex(rarity);
        }

        /// <summary> A card can be crafted once the user has reached the arena that opens it. </summary>
        public bool AvailableByArena([NotNull] IUnitInfo unit)
        {
            var unitArena = catalog.GetArenaById(unit.arenaId);
            var userArena = catalog.GetArenaById(_profileController.profile.arenaId);
            return unitArena == null || userArena == null || unitArena.cups <= userArena.cups;
        }

        /// <summary> The decks that would hold more copies of the card than the user keeps after one is disenchanted. </summary>
        [NotNull]
        public List<IUserDeck> GetDecksThatBreaksDownWhenCardWillBeDisenchanted(int unitId)
        {
            int leftAfterDisenchant = userUnits.GetItemCount(unitId) - 1;
            var decks = _profileController.deckController.decks ?? new IUserDeck[0];
            return decks.Where(deck => deck.units.Count(x => x == unitId) > leftAfterDisenchant).ToList();
        }

        /// <summary> Crafts one card from the faction's dust; the server answers with the new collection. </summary>
        public void CreateUnit(int unitId)
        {
            _model.communicator.Send("user.unit.craft", new { idUnit = unitId });
        }

        /// <summary> Turns one card into dust; the server answers with the new collection. </summary>
        public void DisenchantUnit(int unitId)
        {
            _model.communicator.Send("user.unit.disenchant", new { idUnit = unitId });
        }

        /// <summary> Turns every card of the faction beyond what a deck may hold into dust. </summary>
        public void DisenchantAll(int factionId)
        {
            _model.communicator.Send("user.unit.disenchantAll", new { factionId });
        }

        private void OnUnitsUpdated()
        {
            OnUpdateCollectionInfo.Fire();
        }
    }
}
