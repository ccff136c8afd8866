/*
 * Shows a badge with the count of new collection cards. Init stores the model and subscribes to
 * collection info updates. The badge changes only when an update event fires, not at Init time.
 * The flag tracks the subscription so that OnDestroy unsubscribes only when Init has run.
 */
using Model;
using Model.Profile;
using UnityEngine;

namespace UI.Lobby
{
    public class LobbyBottomPanel : MonoBehaviour
    {
        public GameObject collectionNewCardsContainer;
        public UILabel collectionnewCardsValue;
        
        private IGameModel _model;
        private bool _subscribed;
        
        public void Init(IGameModel model)
        {
            _model = model;
            Subscribe();
        }

        private void OnDestroy()
        {
            if (_subscribed)
            {
                Unsubscribe();
            }
        }

        private void OnUpdateCollectionData()
        {
            int newCards = _model.profileController.collectionInfo.GetNewCount();
            // The container is shown only for a positive count; the label text is set even when
            // the container is hidden.
            collectionNewCardsContainer.SetActive(newCards > 0);
            collectionnewCardsValue.text = newCards.ToString();
        }

        private void Subscribe()
        {
            // Drops any earlier subscription so a second Init leaves a single handler.
            if (_subscribed)
            {
                Unsubscribe();
            }
            _model.profileController.collectionInfo.OnUpdateCollectionInfo += OnUpdateCollectionData;
            _subscribed = true;
        }
        
        private void Unsubscribe()
        {
            _model.profileController.collectionInfo.OnUpdateCollectionInfo -= OnUpdateCollectionData;   
            _subscribed = false;
        }
    }
}
