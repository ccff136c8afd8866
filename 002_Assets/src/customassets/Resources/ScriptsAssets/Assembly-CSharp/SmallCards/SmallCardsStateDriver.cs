/*
 * Drives the local player's card choice in battle. It wraps the caller's choose result in an
 * interceptor, opens the card selector, and on selection sends unit cards to placement on our
 * board and spell cards to the spell selector. After each user action the interceptor first
 * forwards to the wrapped result, then deactivates hero ability choice, clears hints on both
 * players and the spell selector, and deselects cards. A refresh stored at selection time then
 * rebuilds the choose data with the card removed, mana reduced and the used cell taken out, and
 * reopens the selector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using M3;
using M3.AI;
using Model;
using UnityEngine;

namespace UI.Battle
{
    public class SmallCardsStateDriver : CardsStateDriver
    {
        public void MoveCards(UnitMoveInfo[] moveinfo,
            [NotNull] Action<UnitMoveResult[]> onMoveUnits, UI.Battle.VisualModel.IMoveUnitHint moveUnitHint)
        {
            ourPlayer.MoveCards(moveinfo, onMoveUnits, moveUnitHint);
        }

        [SerializeField] protected UserUnitCardSelectorController _unitCardSelectorController;

        /// <summary>
        /// Throws InvalidOperationException when the serialized selector reference was never
        /// assigned, so callers never receive null.
        /// </summary>
        [NotNull]
        public UserUnitCardSelectorController GetUnitCardSelectorController()
        {
            if (_unitCardSelectorController == null)
                throw new InvalidOperationException("UnitCardSelectorController == null");
            return _unitCardSelectorController;
        }

        public UI.Battle.SpellSelector.UserSpellSelector spellSelector;
        public UI.Battle.HeroAbility.HeroAbilityController heroAbility;

        /// <summary>
        /// Entry point of a choose phase: the request is wrapped so every user action also resets
        /// this driver's views, the selector opens with small-card animation, and hero ability
        /// choice is enabled for our hero's ability; later refreshes reopen without animation.
        /// </summary>
        public void StartUnitChoose(UnitsChooseActionData chooseData, IUserCardChooseResult chooseRequest)
        {
            chooseRequest = new ChooseEventsInterceptor(this, chooseRequest);
            UpdateChooseView(chooseData, chooseRequest, true);
            heroAbility.ActivateHeroAbilityChoose(ourPlayer.playerInfo.hero.heroAbility);
        }

        private void UpdateChooseView(UnitsChooseActionData chooseData, IUserCardChooseResult chooseRequest,
            bool animateSmallCards = false)
        {
            // The selection callback captures this chooseData and the wrapped request, so
            // OnCardSelected always works on the data this view was opened with.
            _unitCardSelectorController.StartChoose(chooseData, chooseRequest, animateSmallCards,
                (selctedInfo, heroAbilityData) =>
                    OnCardSelected(chooseData, selctedInfo, chooseRequest, heroAbilityData));
        }

        /// <summary>
        /// Decorator that forwards each choice to the wrapped result before the driver updates its
        /// own view: Cancel drops the pending refresh, ChooseUnit and ChooseSpell run it (with the
        /// placed cell for units, null for spells), hero ability choices reset state without a
        /// refresh, and CardView only forwards.
        /// </summary>
        private class ChooseEventsInterceptor : IUserCardChooseResult
        {
            private readonly IUserCardChooseResult _chooseRequest;
            private readonly SmallCardsStateDriver _driver;

            public ChooseEventsInterceptor(SmallCardsStateDriver driver, IUserCardChooseResult chooseRequest)
            {
                _driver = driver;
                _chooseRequest = chooseRequest;
            }

            public void Cancel()
            {
                _chooseRequest.Cancel();
                _driver.ResetUpdateHandCards();
                _driver.OnUserActionChoose();
            }

            public void ChooseUnit(IUnit unit, Point position)
            {
                _chooseRequest.ChooseUnit(unit, position);
                _driver.OnUserActionChoose();
                // Order matters: OnUserActionChoose clears hints and deselects before the refresh
                // reopens the selector with the updated data.
                _driver.UpdateCardsAfterChoose(position);
            }

            public void ChooseSpell(int unitId, SpellInfo spellInfo)
            {
                _chooseRequest.ChooseSpell(unitId, spellInfo);
                _driver.OnUserActionChoose();
                _driver.UpdateCardsAfterChoose();
            }

            public void ChooseHeroAbilitySpell(int? targetId)
            {
                _chooseRequest.ChooseHeroAbilitySpell(targetId);
                _driver.OnUserActionChoose();
            }

            public void CardView(int cardId)
            {
                _chooseRequest.CardView(cardId);
            }
        }

        /// <summary>
        /// Clears every hint on both boards and the spell selector before telling each player the
        /// timer ran out.
        /// </summary>
        public void TimerIsUp()
        {
            ClearAllHints();
            ourPlayer.OnTimerIsUp();
            enemyPlayer.OnTimerIsUp();
        }

        /// <summary>
        /// Holds the refresh for the most recently selected card: set by OnCardSelected, run by
        /// UpdateCardsAfterChoose and cleared by ResetUpdateHandCards on cancel.
        /// </summary>
        private Action<Point?> _clientRefreshViewAfterChoose;

        private void ResetUpdateHandCards()
        {
            _clientRefreshViewAfterChoose = null;
        }

        private void OnUserActionChoose()
        {
            heroAbility.DeactivateHeroAbilityChoose();
            ClearAllHints();
            _unitCardSelectorController.DeselectAllAndSetDirty();
        }

        private void UpdateCardsAfterChoose(Point? cellPoint = null)
        {
            _clientRefreshViewAfterChoose.Fire(cellPoint);
        }

        private void OnCardSelected(UnitsChooseActionData chooseData, UnitChooseInfo selectedCardInfo,
            IUserCardChooseResult chooseRequest, bool isHeroAbility)
        {
            // Dispatches by card type after resetting hints and the hero ability description:
            // units go to our board's place selection, spells to the spell selector, and any other
            // type only gets the stored refresh.
            ClearAllHints();
            heroAbility.TryCloseDescription();
            spellSelector.SetPaws(ourPlayer.playerInfo.hero.idFaction);
            if (selectedCardInfo.unit.type == UnitType.Unit)
            {
                ourPlayer.SelectPlaceForCard(selectedCardInfo, chooseRequest);
            }

            if (selectedCardInfo.unit.type == UnitType.Spell)
            {
                spellSelector.Set(selectedCardInfo, chooseRequest, isHeroAbility);
            }

            // The refresh is stored, not run; it runs only when a unit or spell choice comes back
            // through the interceptor.
            _clientRefreshViewAfterChoose = cellPoint =>
                RefreshViewAfterChoose(chooseData, selectedCardInfo, chooseRequest, isHeroAbility, cellPoint);
        }


        /// <summary>
        /// Rebuilds the choose data as it would be once the selected card is paid for. Example:
        /// with 5 mana and a 3-mana card chosen, 2 remain, so a remaining Yes card costing 3
        /// becomes NotEnoughMana while one costing 2 stays Yes. Hero ability selections skip the
        /// refresh.
        /// </summary>
        private void RefreshViewAfterChoose(UnitsChooseActionData chooseData, UnitChooseInfo selectedCardInfo,
            IUserCardChooseResult chooseRequest, bool isHeroAbility, Point? cellPoint)
        {
            if (isHeroAbility)
                return;
            int manaAfterApply = ourPlayerData.mana - selectedCardInfo.unit.mana;
            var unitChooseInfos = chooseData.unitChooseInfos
                .ToList();
            // Removes the first entry equal to the selected info; if none matches, the list stays
            // as it was.
            unitChooseInfos.Remove(selectedCardInfo);
            unitChooseInfos
                .Where(x => x.canBeApplied == UnitApplyInfos.Yes)
                .Where(x => x.unit.mana > manaAfterApply)
                .ForEach(x =>
                {
                    x.canBeApplied = UnitApplyInfos.NotEnoughMana;
                });
            // Only unit placements pass a cell; that cell is taken out of every remaining card's
            // allowed cells so it cannot be offered again.
            if (cellPoint != null)
                unitChooseInfos.ForEach(x => x.allowedCells = RemovePointFromArrayIfNeeded(x.allowedCells, (Point)cellPoint));
            chooseData = new UnitsChooseActionData(unitChooseInfos.ToArray(), chooseData.heroAbilityChooseInfo);
            UpdateChooseView(chooseData, chooseRequest);
            _unitCardSelectorController.DeselectAllAndSetDirty();
        }

        /// <summary>
        /// Returns the same array when the point is absent, otherwise a new array without the first
        /// matching point; e.g. [(0,0),(1,0)] minus (1,0) gives [(0,0)].
        /// </summary>
        [NotNull] private static Point[] RemovePointFromArrayIfNeeded([NotNull] Point[] arr, Point toRemove)
        {
            if (!arr.Contains(toRemove))
                return arr;
            var list = arr.ToList();
            list.Remove(toRemove);
            return list.ToArray();
        }

        private void ClearAllHints()
        {
            ourPlayer.ClearHints();
            enemyPlayer.ClearHints();
            spellSelector.Clear();
        }
    }
}
