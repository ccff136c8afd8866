/*
 * Static bridge between the deck edit screen and the tutorial. When edit mode opens, the first
 * card in the deck and the last addable card are stored, tagged with fixed tutorial object names
 * and watched for taps. The first tap on each card raises its event once and unsubscribes. Helper
 * methods switch the info-window tutorial mode on both cards. The state is static, so it reflects
 * the most recent enable call.
 */
using System;
using Tutorial.Base;
using UI.Battle;
using UnityEngine;

namespace Tutorial.Deck
{
    public class DeckEditionModeTutorial
    {
        public const string CARD_IN_DECK_OBJECT_NAME = "deckEditionMode.firstCardInDeck";
        public const string CARD_TO_ADD_OBJECT_NAME = "deckEditionMode.firstCardToAdd";
        
        private static UnitCardVisual _firstCardInDeck;   
        private static UnitCardVisual _lastAvailableCardToAdd;

        public static event Action OnHighlightCompleteHandler;
        
        public static event Action FirstCardInDeckWasRemoved;
        public static event Action LastCardWasAdded;
        
        public static void OnDeckEditModeEnabled(UnitCardVisual firstCardInDeck, UnitCardVisual lastAvailableCardToAdd)
        {
            // A null argument leaves the previously stored card and its subscription in place.
            if (firstCardInDeck != null)
            {
                _firstCardInDeck = firstCardInDeck;
                  
                // Removing before adding keeps a single subscription when edit mode is enabled
                // again for the same card; removing a handler that is absent has no effect.
                _firstCardInDeck.OnCardTap -= OnRemoveFirstCard; 
                _firstCardInDeck.OnCardTap += OnRemoveFirstCard;
                
                _firstCardInDeck.transform.GetOrAddComponent<TutorialObject>().SetName(CARD_IN_DECK_OBJECT_NAME);
            }

            if (lastAvailableCardToAdd != null)
            {
                _lastAvailableCardToAdd = lastAvailableCardToAdd;
                  
                _lastAvailableCardToAdd.OnCardTap -= OnAddLastCard;
                _lastAvailableCardToAdd.OnCardTap += OnAddLastCard;
                
                _lastAvailableCardToAdd.transform.GetOrAddComponent<TutorialObject>().SetName(CARD_TO_ADD_OBJECT_NAME);
            }
        }

        public static void OnRemoveFirstCard()
        {
            // Unsubscribes first, so further taps do not raise the event again until edit mode is
            // re-enabled.
            _firstCardInDeck.OnCardTap -= OnRemoveFirstCard;
            FirstCardInDeckWasRemoved.Fire();
        }

        public static void OnAddLastCard()
        {
            _lastAvailableCardToAdd.OnCardTap -= OnAddLastCard;
            LastCardWasAdded.Fire();
        }

        /// <summary>
        /// Raises the completion event first, then turns off info-window tutorial mode on both
        /// cards.
        /// </summary>
        public static void OnHighlightFinished()
        {
            OnHighlightCompleteHandler.Fire();
            DisableInfoTutorialModeForCard();
        }

        /// <summary>
        /// Long-tap and short-tap modes differ only in the flag passed: true here, false in the
        /// short-tap method.
        /// </summary>
        public static void EnableLongTapTutorialModeForCard()
        {
            if (_lastAvailableCardToAdd != null)
                _lastAvailableCardToAdd.EnableInfoWindowTutorialMode(true);

            if (_firstCardInDeck != null)
                _firstCardInDeck.EnableInfoWindowTutorialMode(true);
        }

        public static void EnableShortTapTutorialModeForCard()
        {
            if (_lastAvailableCardToAdd != null)
                _lastAvailableCardToAdd.EnableInfoWindowTutorialMode(false);

            if (_firstCardInDeck != null)
                _firstCardInDeck.EnableInfoWindowTutorialMode(false);
        }

        public static void DisableInfoTutorialModeForCard()
        {
            if (_lastAvailableCardToAdd != null)
                _lastAvailableCardToAdd.DisableInfoWindowTutorialMode();
            
            if (_firstCardInDeck != null)
                _firstCardInDeck.DisableInfoWindowTutorialMode();
        }
    }
}
