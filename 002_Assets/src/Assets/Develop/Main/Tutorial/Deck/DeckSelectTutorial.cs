/*
 * Tutorial hooks for deck selection. The choose button of a non-current deck is tagged only when
 * the user owns exactly two decks. Selections are relayed through DeckSelected, and the related
 * tutorial is marked completed. A per-user count of finished PVE battles is kept in PlayerPrefs.
 */
using System;
using Main;
using UI.Windows.Match3.Wnd.DeckSelection;
using UnityEngine;

namespace Tutorial.Deck
{
    public class DeckSelectTutorial
    {
        public const string BUTTON_OBJECT_NAME = "selectDeck.targetButton";

        /// <summary>
        /// The key includes the user id, so each account on the device has its own counter.
        /// </summary>
        private static string finishedPVEBattlesVarName => "finishedPVEBattles." + Game.GetModel().userInfo.userId;

        public static int countFinishedPVEBattles => PlayerPrefs.GetInt(finishedPVEBattlesVarName, 0);

        public static void OnDeckSelectButtonCreated(int deckId, DeckSelectionButton deckSelectionButton, bool isCurrentDeck, int userDeckCount)
        {
            // With decks 1 and 2, where 1 is current, only deck 2's choose button is tagged.
            if (userDeckCount != 2 || isCurrentDeck)
                return;

            if (deckSelectionButton == null || deckSelectionButton.chooseButton == null)
                return;
            
            deckSelectionButton.chooseButton.transform.GetOrAddComponent<Base.TutorialObject>().SetName(BUTTON_OBJECT_NAME);
        }
        
        public static event Action<int> DeckSelected;
        
        public static void OnSelect(int id)
        {
            DeckSelected.Fire(id);
            Game.GetModel().tutorialSystem.MarkTutorialAsCompleted("urgeSelectAnotherDeck");
        }
        
        public static void OnPVEBattleFinished()
        {
            // The counter starts from 0 when the key is missing and is saved right after each
            // increment.
            PlayerPrefs.SetInt(finishedPVEBattlesVarName, countFinishedPVEBattles + 1);
            PlayerPrefs.Save();
        }
    }
}
