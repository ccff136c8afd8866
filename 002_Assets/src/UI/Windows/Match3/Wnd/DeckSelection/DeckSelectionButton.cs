/*
 * Shows one deck in the deck list with its title and faction icon. It greys the background sprites
 * and shows the invalid sign when the deck is not correct. Taps are forwarded as the deck's id to
 * callbacks supplied by the owning window. SetData first restores the enabled look and then
 * applies the deck's own state. SetMode can grey the button out on its own, which also hides the
 * title and icon.
 */
namespace UI.Windows.Match3.Wnd.DeckSelection
{
    using System;
    using JetBrains.Annotations;
    using UnityEngine;

    public class DeckSelectionButton : MonoBehaviour
    {
        /// <summary>
        /// Applied after MakePixelPerfect, so the icon's X and Y scale is set to 0.9.
        /// </summary>
        private const float ICON_SCALE = 0.9f;

        public UILabel deckName;
        public UISprite factionIcon;
        public GameObject deckInvalidSign;
        public GameObject currentDeckGlow;
        public GameObject editButton;
        public GameObject chooseButton;

        public ExtShaderUISprite[] backSprites;

        private User.IUserDeck _deck;
        /// <summary>
        /// Fallback used by SetDeckAsCurrent only when no selection callback was given. It is fired
        /// with 0, not a deck id.
        /// </summary>
        private Action<int> _customCallback;
        private Action<int> _deckSelectionCallback;
        private Action<int> _deckEditCallback;

        public void SetData(User.IUserDeck deck, Action<int> callbackSelect, Action<int> callbackEdit = null)
        {
            // Resets to the enabled look first. The lines below grey it again and show the invalid
            // sign if the deck is not correct.
            SetMode(true);
            if (editButton != null)
            {
                // The edit button is shown only when an edit callback is passed.
                editButton.SetActive(!(null == callbackEdit));
            }

            _deck = deck;
            _deckSelectionCallback = callbackSelect;
            _deckEditCallback = callbackEdit;
            deckName.text = _deck.title;
            foreach (var sprite in backSprites)
            {
                sprite.shaderType = _deck.isCorrect ? ExtShaderUISprite.EShaderType.Simple : ExtShaderUISprite.EShaderType.Grey;
            }
            deckInvalidSign.SetActive(!deck.isCorrect);

            factionIcon.spriteName = UI.Common.ViewConstants.GetFactionSpriteName(deck.factionId);
            factionIcon.MakePixelPerfect();
            factionIcon.transform.SetScaleXY(ICON_SCALE);
        }

        public void SetCurrent(bool isCurrent)
        {
            currentDeckGlow.SetActive(isCurrent);
        }

        public void SetCustomCallback(Action<int> callback)
        {
            _customCallback = callback;
        }

        public void SetMode(bool isEnabled)
        {
            foreach (var sprite in backSprites)
            {
                sprite.shaderType = isEnabled ? ExtShaderUISprite.EShaderType.Simple : ExtShaderUISprite.EShaderType.Grey;
            }

            deckInvalidSign.SetActive(!isEnabled);
            deckName.gameObject.SetActive(isEnabled);
            factionIcon.gameObject.SetActive(isEnabled);
        }

        [UsedImplicitly]
        public void SetDeckAsCurrent()
        {
            // In collections mode the owner passes its edit handler as callbackSelect, so a tap
            // here opens the deck for editing rather than selecting it.
            if (_deckSelectionCallback != null)
            {
                _deckSelectionCallback.Fire(_deck.id);
            }
            else
            {
                _customCallback.Fire(0);
            }
        }

        [UsedImplicitly]
        public void TapEditDeck()
        {
            // Sends the deck's id to the edit callback. SetData hides the edit button when no edit
            // callback was given.
            _deckEditCallback.Fire(_deck.id);
        }
    }
}
