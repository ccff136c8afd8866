/*
 * Shows and hides a dialogue character by setting an isShow bool on two Animators, one for the
 * text container and one for the avatar. It also fills in the avatar and the localized line.
 */
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace UI.Journey
{
    public class CharacterView
    {
        private readonly JourneyDialogueCharacter _character;
        private readonly Animator _container;
        private readonly Animator _avatarParent;
        private readonly Model.ICatalog _catalog;
        private readonly UILabel _text;

        private const string SHOW_PARAM = "isShow";
        
        public CharacterView(JourneyDialogueCharacter character, Animator container,
            Animator avatarParent, UILabel text, Model.ICatalog catalog)
        {
            _catalog = catalog;
            _character = character;
            _container = container;
            _avatarParent = avatarParent;
            _text = text;
        }

        public void ShowCharacter(string charName, string text)
        {
            _container.SetBool(SHOW_PARAM, true);
            _avatarParent.SetBool(SHOW_PARAM, true);
            _character.SetData(charName, _catalog);
            // text goes through Locale.GetText, so callers pass a localization key.
            _text.text = Locale.GetText(text);
        }

        /// <summary>
        /// Hides only the text container and clears the line; the avatar stays shown.
        /// </summary>
        public void HideText()
        {
            _container.SetBool(SHOW_PARAM, false);
            _text.text = string.Empty;
        }

        /// <summary>
        /// Hides both parts but leaves the label text in place.
        /// </summary>
        public void HideAll()
        {
            _container.SetBool(SHOW_PARAM, false);
            _avatarParent.SetBool(SHOW_PARAM, false);
        }
    }
}
