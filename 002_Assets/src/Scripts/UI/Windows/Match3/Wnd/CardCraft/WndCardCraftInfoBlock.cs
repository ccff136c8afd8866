/*
 * Shows which board rows a unit can be placed in, with a tap hint naming them. Set derives the
 * front (Line1) and back (Line2) flags from boardAdd, with Any enabling both. TapOnPlacementInfo
 * uses the flags from the last Set to pick a localization key.
 */
namespace UI.Windows.Match3.Wnd.CardCraft
{
    using Audio;
    using JetBrains.Annotations;
    using Model;
    using UI.Components;
    using UnityEngine;

    public class WndCardCraftInfoBlock : MonoBehaviour
    {
#pragma warning disable 0649
        public HintView    placementHint;
        public GameObject placeLineFrontEnabled;
        public GameObject placeLineFrontDisabled;
        public GameObject placeLineBackEnabled;
        public GameObject placeLineBackDisabled;
        public GameObject infoAvailIndicator;
#pragma warning restore 0649

        public string anyRowLocKey = "ET_PLACE_ANY_ROW";
        public string line1LocKey = "ET_PLACE_LOW_ROW";
        public string line2LocKey = "ET_PLACE_TOP_ROW";

        private bool _frontEnabled;
        private bool _backEnabled;

        public void Set(IUnitInfo unit, bool showInfoIndicator)
        {
            _frontEnabled = (unit.boardAdd == UnitBoardPlace.Any) || (unit.boardAdd == UnitBoardPlace.Line1);
            _backEnabled = (unit.boardAdd == UnitBoardPlace.Any) || (unit.boardAdd == UnitBoardPlace.Line2);

            // Deny hides all four row indicators; otherwise each row shows either its enabled or
            // its disabled marker, so Line2 gives front disabled and back enabled.
            placeLineFrontEnabled.SetActive(_frontEnabled && (unit.boardAdd != UnitBoardPlace.Deny));
            placeLineFrontDisabled.SetActive(!_frontEnabled && (unit.boardAdd != UnitBoardPlace.Deny));

            placeLineBackEnabled.SetActive(_backEnabled && (unit.boardAdd != UnitBoardPlace.Deny));
            placeLineBackDisabled.SetActive(!_backEnabled && (unit.boardAdd != UnitBoardPlace.Deny));

            infoAvailIndicator.SetActive(showInfoIndicator);
        }

        [UsedImplicitly]
        public void TapOnPlacementInfo()
        {
            // Nothing is shown when neither row is allowed, as with Deny.
            if (!_backEnabled && !_frontEnabled)
            {
                return;
            }

            string text;
            if (_frontEnabled && _backEnabled)
            {
                text = anyRowLocKey;
            }
            else if (_frontEnabled && !_backEnabled)
            {
                text = line1LocKey;
            }
            else
            {
                // This branch is reached only when the back row alone is allowed.
                text = line2LocKey;
            }

            // The key is localized here, and the hint plays the HintShow sound.
            placementHint.ShowHint(Locale.GetText(text), EAudioEventTag.HintShow);
        }
    }
}
