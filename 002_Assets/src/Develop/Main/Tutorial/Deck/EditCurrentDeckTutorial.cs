/*
 * Tutorial hooks for editing the current deck. The edit button of the current deck's selection
 * button is tagged with a fixed name. Selected deck ids are relayed through DeckSelected, which
 * TriggerCurrentDeckSelected listens to.
 */
using System;
using UI.Windows.Match3.Wnd.DeckSelection;
using UnityEngine;

namespace Tutorial.Deck
{
    public class EditCurrentDeckTutorial
    {
        public const string BUTTON_OBJECT_NAME = "editCurrentDeck.targetButton";

        public static void OnDeckSelectButtonCreated(DeckSelectionButton deckSelectionButton, bool isCurrentDeck)
        {
            if (!isCurrentDeck)
                return;

            if (deckSelectionButton == null || deckSelectionButton.editButton == null)
                return;
            
            deckSelectionButton.editButton.transform.GetOrAddComponent<Base.TutorialObject>().SetName(BUTTON_OBJECT_NAME);
        }
        
        public static event Action<int> DeckSelected;

        public static void OnSelect(int id)
        {
            DeckSelected.Fire(id);
        }
    }
}
