/*
 * Shows the battle hand as a row of tappable cards and passes a tap on a card, or a hero-ability
 * pick, to a callback the caller supplies. Choose stores the request and the callback. It then
 * calls Set, which lays each choose info into a Cards slot, shows the unit or spell visual that
 * matches the card's type, and binds each tap to OnSelectCard with that slot's index. A tap runs
 * through OnSelectCardInfo, which highlights the card, shows a hint when the card can't be
 * applied, fills in the description and fires the callback. _data marks a choose in progress: Set
 * refuses a second one until DeselectAllAndSetDirty clears it, and the private helpers throw while
 * it is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Audio;
using Battle;
using NorleTia;
using JetBrains.Annotations;
using UI.Components;
using UnityEngine;
using UnityEngine.Serialization;

namespace UI.Battle
{
    public class UserUnitCardSelector 
        : MonoBehaviour
    {
        /// <summary>
        /// Picks which of the three next-button objects SetButton switches on; the objects for the
        /// other two states are switched off.
        /// </summary>
        public enum NextButtonState
        {
            Green,
            Yellow,
            Red
        }

        public BattleSystemEvents BattleSystemEvents;

        [FormerlySerializedAs("unitDescription")]
        public UILabel CardDescription;

        public CardsForSelect Cards;

        public Transform HintPlace;

        [SerializeField]
        protected GameObject btnNextRedState;

        [SerializeField]
        protected GameObject btnNextGreenState;

        [SerializeField]
        protected GameObject btnNextYelState; 

        [Obsolete]
        public Animator ShuffleAnimator;

        [Obsolete]
        public SmallCardDeckView UserCardDeckView;

        /// <summary>
        /// Set by Choose and not cleared by DeselectAllAndSetDirty, so CancelChoose can still
        /// cancel the last request after the selector has been cleared.
        /// </summary>
        private IUserCardChooseResult _chooseRequest;
        /// <summary>
        /// Non-null while a choose is active; Set throws if it is already set, and
        /// DeselectAllAndSetDirty resets it to null.
        /// </summary>
        private Model.UnitsChooseActionData _data;
        private Action<Model.UnitChooseInfo, bool> _onSelect;
        /// <summary>
        /// Pairs each shown choose info with the visual it was drawn on, in slot order; Set
        /// rebuilds it and the red-mana methods read it.
        /// </summary>
        private readonly List<KeyValuePair<Model.UnitChooseInfo, UnitCardVisual>> _visibleCards = new List<KeyValuePair<Model.UnitChooseInfo, UnitCardVisual>>();

        /// <summary>
        /// Only Yes counts here, so InaccessibleInTutorial cards, which Set draws as choosable,
        /// still get the blocked selection and raise no OnCardSelected event.
        /// </summary>
        private static bool CanApply(Model.UnitChooseInfo info)
        {
            return info.canBeApplied == Model.UnitApplyInfos.Yes;
        }

        public void CancelChoose()
        {
            _chooseRequest?.Cancel();
        }

        public void Choose([NotNull] Model.UnitsChooseActionData chooseData,
                           [NotNull] IUserCardChooseResult chooseRequest,
                           [NotNull] Action<Model.UnitChooseInfo, bool> onSelect)
        {
            if (chooseData == null)
            {
                throw new ArgumentNullException("chooseData");
            }
            if (chooseRequest == null)
            {
                throw new ArgumentNullException("chooseRequest");
            }
            if (onSelect == null)
            {
                throw new ArgumentNullException("onSelect");
            }

            // These fields are overwritten before Set runs, so they change even when Set then
            // throws because a previous choose was never cleared.
            _chooseRequest = chooseRequest;
            _onSelect = onSelect;

            Set(chooseData);
            // Index -1 matches no slot, so this removes both the selection and the blocked mark
            // from every card.
            HiliteSelectedCardIfNeeded(-1, true);
        }

        public void DeselectAllAndSetDirty()
        {
            // Returns when no choose is active, so a second call in a row does nothing.
            if (_data == null)
            {
                return;
            }

            HiliteSelectedCardIfNeeded(-1, true);
            // Taps are cleared before _data is dropped because a stale tap would reach
            // OnSelectCard, which throws once _data is null.
            Cards.ClearAllTapCallbacks();

            _data = null;
        }

        public void SelectHeroAbilitySpell()
        {
            if (_data == null)
            {
                Log.Error("SelectHeroAbilitySpell: nothing to do. Info is not set.");
                return;
            }

            if (_data.heroAbilityChooseInfo != null)
            {
                // Index -1 leaves no hand card highlighted while the hero ability is the current
                // pick.
                OnSelectCardInfo(_data.heroAbilityChooseInfo, true, -1);
            }
        }

        public void SetButton(NextButtonState state)
        {
            // Each state object is optional, and a missing one is skipped.
            if (btnNextGreenState != null)
            {
                btnNextGreenState.SetActive(state == NextButtonState.Green);
            }
            if (btnNextYelState != null)
            {
                btnNextYelState.SetActive(state == NextButtonState.Yellow);
            }
            if (btnNextRedState != null)
            {
                btnNextRedState.SetActive(state == NextButtonState.Red);
            }
        }

        public void ShowRedManaOnAllCardsAndMakeThemGray()
        {
            foreach (UnitCardVisual card in _visibleCards.Select(kvp => kvp.Value))
            {
                card.ShowRedMana(true);
                card.EnableGrayScale(true);
            }
        }

        /// <summary>
        /// Marks and greys each visible card whose unit mana is at least the given value. For
        /// example, with mana 4, cards with unit mana 4 and 6 turn red and a 3 is left as it was;
        /// cards below the threshold are not reset.
        /// </summary>
        public void ShowRedManaIfNeeded(int mana)
        {
            foreach (var kvp in _visibleCards)
            {
                if (kvp.Key.unit.mana >= mana)
                {
                    kvp.Value.ShowRedMana(true);
                    kvp.Value.EnableGrayScale(true);
                }
            }
        }

        private void Set([NotNull] Model.UnitsChooseActionData chooseData)
        {
            if (chooseData == null)
            {
                throw new ArgumentNullException("chooseData");
            }
            // A second Set with no DeselectAllAndSetDirty in between is rejected.
            if (_data != null)
            {
                throw new InvalidOperationException("Choose in progress.");
            }

            _data = chooseData;

            _visibleCards.Clear();
            Cards.ClearAllTapCallbacks();

            for (int i = 0; i < _data.unitChooseInfos.Length; ++i)
            {
                Model.UnitChooseInfo info = _data.unitChooseInfos[i];
                Model.UnitType type = info.unit.type;
                // Each slot holds both a unit visual and a spell visual; the one matching the
                // card's type is reset and shown and the other is hidden.
                Model.UnitType invisibleType = type == Model.UnitType.Spell
                    ? Model.UnitType.Unit
                    : Model.UnitType.Spell;

                Cards.ResetAndSwitchOn(i, type);
                Cards.ResetAndSwitchOff(i, invisibleType);

                UnitCardVisual cardVisual = Cards.GetCardVisual(i, type);
                // Cards locked in the tutorial are drawn as choosable, and only the hint shown on
                // tap reveals that they are locked.
                cardVisual.SetWithCanChoose(info.unit,
                                            info.unitParameters,
                                            info.canBeApplied == Model.UnitApplyInfos.Yes
                                                || info.canBeApplied == Model.UnitApplyInfos.InaccessibleInTutorial);
                // The slot index is bound to the tap, so OnSelectCard maps back into
                // unitChooseInfos by position.
                cardVisual.SetUpTapCallBack<int>(OnSelectCard, i);
                cardVisual.ShowRedMana(info.canBeApplied == Model.UnitApplyInfos.NotEnoughMana);
                _visibleCards.Add(new KeyValuePair<Model.UnitChooseInfo, UnitCardVisual>(info, cardVisual));
            }

            // Slots from the card count onward are reset and hidden; for example, with 4 cards,
            // slot 4 and every later slot are switched off.
            Cards.ResetAndSwitchOffTail(_data.unitChooseInfos.Length);
        }

        private void OnSelectCard(int selectedIndex)
        {
            if (_data == null)
            {
                throw new InvalidOperationException("Data is null. Call Set() first.");
            }

            // A tap on a slot past the current hand is ignored; negative indexes are not checked
            // here.
            if (selectedIndex >= _data.unitChooseInfos.Length)
            {
                return;
            }

            Model.UnitChooseInfo selectedCard = _data.unitChooseInfos[selectedIndex];
            // The request is told which card was viewed even when that card cannot be applied.
            _chooseRequest.CardView(selectedIndex);
            OnSelectCardInfo(selectedCard, false, selectedIndex);
            M3AudioController.PlayEvent(EAudioEventTag.CardSelect);
        }

        private void OnSelectCardInfo(Model.UnitChooseInfo info, bool isHeroAbility, int index = -1)
        {
            if (_data == null)
            {
                throw new InvalidOperationException("Data is null. Call Set() first.");
            }

            // The highlight style, the hint and the OnCardSelected event all depend on the Yes
            // check, but the callback fires for every card.
            bool canChoose = CanApply(info);
            HiliteSelectedCardIfNeeded(index, canChoose);
            ShowHintIfNeeded(info.canBeApplied);
            // The description is written only while its label is active in the hierarchy.
            if (CardDescription != null && CardDescription.gameObject.activeInHierarchy)
            {
                CardDescription.text = UnitDescriptionBuilder.GetUnitDescription(info.unit);
            }

            _onSelect.Fire(info, isHeroAbility);

            if (canChoose)
            {
                BattleSystemEvents.OnCardSelected();
            }
        }

        private void ShowHintIfNeeded(Model.UnitApplyInfos canBeApplied)
        {
            if (_data == null)
            {
                throw new InvalidOperationException("Data is null. Call Set() first.");
            }

            switch (canBeApplied)
            {
                // HintPlace is optional; when the field is null, hints anchor to this selector's
                // own transform.
                case Model.UnitApplyInfos.Unknown:
                    HintView.ShowHint(Locale.GetText("ET_CANT_APPLY_BY_UNKNOWN_REASON"),
                                      HintPlace ?? transform,
                                      soundTag: EAudioEventTag.HintShow);
                    break;
                case Model.UnitApplyInfos.Yes:
                    break;
                case Model.UnitApplyInfos.NotEnoughMana:
                    HintView.ShowHint(Locale.GetText("ET_NOT_ENOUGH_MANA"),
                                      HintPlace ?? transform,
                                      soundTag: EAudioEventTag.HintShow);
                    M3AudioController.PlayEvent(EAudioEventTag.NoMana);
                    break;
                case Model.UnitApplyInfos.CantPlace:
                    HintView.ShowHint(Locale.GetText("ET_CANT_PLACE"),
                                      HintPlace ?? transform,
                                      soundTag: EAudioEventTag.HintShow);
                    break;
                case Model.UnitApplyInfos.SpellHasNoTargets:
                    HintView.ShowHint(Locale.GetText("ET_SPELL_HAS_NO_TARGET"),
                                      HintPlace ?? transform,
                                      soundTag: EAudioEventTag.HintShow);
                    break;
                case Model.UnitApplyInfos.InaccessibleInTutorial:
                    HintView.ShowHint(Locale.GetText("ET_INACESSIBLE_IN_TUTORIAL"),
                                      HintPlace ?? transform,
                                      soundTag: EAudioEventTag.HintShow);
                    break;
                // Any other enum value is logged and then throws, so each new apply reason needs
                // its own case here.
                default:
                    Log.Trace("Can be choosed: {0}", canBeApplied);
                    throw new ArgumentOutOfRangeException("canBeApplied", "ShowHintIfNeeded failed - unknown type");
            }
        }

        /// <summary>
        /// The selected slot gets the normal or the blocked selection, depending on canApply, and
        /// every other slot has both cleared. Visuals are looked up by the card's type, which
        /// matches the visual Set switched on.
        /// </summary>
        private void HiliteSelectedCardIfNeeded(int selectedIndex, bool canApply)
        {
            if (_data == null)
            {
                throw new InvalidOperationException("Data is null. Call Set() first.");
            }

            for (int i = 0; i < _data.unitChooseInfos.Length; ++i)
            {
                Model.UnitChooseInfo item = _data.unitChooseInfos[i];
                Model.UnitType type = item.unit.type;
                UnitCardVisual cardVisual = Cards.GetCardVisual(i, type);

                if (i == selectedIndex)
                {
                    if (canApply)
                    {
                        cardVisual.GetActionsPlayer().ShowSelection();
                    }
                    else
                    {
                        cardVisual.GetActionsPlayer().ShowSelectionBlocked();
                    }
                }
                else
                {
                    cardVisual.GetActionsPlayer().HideSelection();
                    cardVisual.GetActionsPlayer().HideSelectionBlocked();
                }
            }
        }

        [NotNull]
        public Transform GetSelectionCardTransform(int indexInHand)
        {
            if (indexInHand < 0)
            {
                throw new ArgumentOutOfRangeException("indexInHand");
            }

            // With no active choose, this returns the spell visual of that slot, whatever is
            // currently shown there.
            if (_data == null)
            {
                return Cards.GetCardVisual(indexInHand, Model.UnitType.Spell).transform;
            }

            // The index must lie inside the current hand, so only 0 to Length-1 pass.
            if (_data.unitChooseInfos.Length <= indexInHand)
            {
                throw new ArgumentOutOfRangeException("indexInHand");
            }

            Model.UnitType type = _data.unitChooseInfos[indexInHand].unit.type;
            UnitCardVisual cardVisual = Cards.GetCardVisual(indexInHand, type);
            return cardVisual.transform;
        }
    }
}
