/*
 * Bottom button bar of the deck editor. SetState shows the delete and confirm buttons only in the
 * EditDeck state. The back button shows in every state except EditDeck and SelectFraction. The
 * three button handlers just raise the matching events for the window to handle.
 */
using UnityEngine;
using JetBrains.Annotations;
using UI.Windows.Match3.Deck;

namespace UI.Deck
{
    public class DeckGUIBottom : MonoBehaviour
    {
        public event System.Action onNewDeckPress;

        public event System.Action onBackPress;

        public event System.Action onDeleteDeckPress;

        public GameObject deleteDeckButtonContainer;

        public GameObject backButton;

        public GameObject confirmButton;

        public void SetState(DeckEditionWindowState state)
        {
            deleteDeckButtonContainer.SetActive(state == DeckEditionWindowState.EditDeck);
            // For example, while selecting a faction none of these three buttons is visible.
            backButton.SetActive((state != DeckEditionWindowState.EditDeck) && (state != DeckEditionWindowState.SelectFraction));
            confirmButton.SetActive(state == DeckEditionWindowState.EditDeck);
        }

        [UsedImplicitly]
        public void OnNewDeckButton()
        {
            onNewDeckPress.Fire();
        }

        [UsedImplicitly]
        public void OnBackButton()
        {
            onBackPress.Fire();
        }

        [UsedImplicitly]
        public void OnDeleteButton()
        {
            onDeleteDeckPress.Fire();
        }
    }
}
