/*
 * Tutorial condition that passes when the faction of at least one of the player's decks has new
 * cards in the collection. With no decks it returns false.
 */
namespace Tutorial.Base.Conditions
{
    public class DeckHasNewCard : ITutorialCondition
    {
        private Model.IGameModel _gameModel;
        private Model.Profile.IUserDeckController _deckController;
        private User.UserCollectionInfo _collectionInfo;
        
        public bool canStarted
        {
            get
            {
                // The model and controllers are fetched again on every read, so the fields only
                // keep the values from the last check.
                _gameModel = Main.Game.GetModelUnsafe();
                _deckController = _gameModel.profileController.deckController;
                _collectionInfo = _gameModel.profileController.collectionInfo;

                foreach (var deck in _deckController.decks)
                {
                    if(_collectionInfo.GetNewCount(deck.factionId) > 0)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
