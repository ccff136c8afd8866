/*
 * Card back that shows one faction emblem and a selection highlight. SetData first switches all
 * three objects on through SetEnabled. The faction switch then turns off the emblem that does not
 * match, and the selection flag is applied last.
 */
using System;
using UI.Common;
using UnityEngine;

namespace UI.Battle.UnitCard
{
    public class BattleUnitCardBack : MonoBehaviour
    {
        [SerializeField]
        protected GameObject _knights;

        [SerializeField]
        protected GameObject _academy;

        [SerializeField]
        protected GameObject _isSelected;


        public void SetData(int factionId, bool isSelected)
        {
            SetEnabled(true);
            switch (ViewConstants.GetFactionById(factionId))
            {
                case EFaction.Knights:
                    _knights.SetActive(true);
                    _academy.SetActive(false);
                    break;
                case EFaction.Academy:
                    _knights.SetActive(false);
                    _academy.SetActive(true);
                    break;
                // For Unknown both emblems stay on, as SetEnabled(true) left them.
                case EFaction.Unknown:
                    break;
                default:
                    // Any faction value other than the three listed throws.
                    throw new ArgumentOutOfRangeException();
            }
            // This must come after SetEnabled, which had turned the highlight on regardless of the
            // flag.
            _isSelected.SetActive(isSelected);
        }

        public void SetSelected(bool isSelected)
        {
            _isSelected.SetActive(isSelected);
        }

        public void SetEnabled(bool isEnabled)
        {
            _knights.SetActive(isEnabled);
            _academy.SetActive(isEnabled);
            _isSelected.SetActive(isEnabled);
        }
    }
}
