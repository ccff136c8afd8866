/*
 * Shows the targeting controls for a selected spell card and turns the player's tap into a
 * ChooseSpell or ChooseHeroAbilitySpell call on the current choose request. Set stores the
 * request, hides everything and builds a SpellChooseInfo. Only when the card can be applied does
 * it show a hint (outside the tutorial), the allowed field, hero, row and column buttons, and unit
 * or cell selection on the two PlayerViews. Each tap handler returns early when the spell cannot
 * be chosen, and row and column buttons map back to their index through dictionaries built in
 * Awake.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using M3.AI;
using Model;
using UI.Battle.VisualModel;
using UnityEngine;

namespace UI.Battle.SpellSelector
{
    public class UserSpellSelector : MonoBehaviour
    {
        /// <summary>
        /// Enemy and our column and row buttons come in parallel arrays; Awake, Clear and
        /// ShowButtons index the "our" arrays with the enemy array's length, so each pair must be
        /// the same length.
        /// </summary>
        public GameObject[] enemyColums;
        public GameObject[] ourColumns;
        public GameObject[] enemyRows;
        public GameObject[] ourRows;
        public GameObject totalField;
        public GameObject enemyPlayerSelection;
        public List<InstantiateById> enemyPaws;
        public List<InstantiateById> ourPaws;
        public PlayerView enemyPlayer;
        public PlayerView ourPlayer;

        /// <summary>
        /// Null until the first Set; the tap handlers read it.
        /// </summary>
        private SpellChooseInfo _info;
        private IUserCardChooseResult _chooseRequest;

        /// <summary>
        /// The enemy and our button at index i both map to i, so the side comes from the confirm
        /// type, not from which button was tapped. Dictionary.Add throws if one GameObject appears
        /// twice.
        /// </summary>
        private Dictionary<GameObject, int> _columnsByGameObject;
        private Dictionary<GameObject, int> _rowsByGameObject;

        private void Awake()
        {
            _columnsByGameObject = new Dictionary<GameObject, int>();
            for (int i = 0; i < enemyColums.Length; i++)
            {
                _columnsByGameObject.Add(enemyColums[i], i);
                _columnsByGameObject.Add(ourColumns[i], i);
            }
            
            _rowsByGameObject = new Dictionary<GameObject, int>();
            for (int i = 0; i < enemyRows.Length; i++)
            {
                _rowsByGameObject.Add(enemyRows[i], i);
                _rowsByGameObject.Add(ourRows[i], i);
            }
        }

        /// <summary>
        /// Clear runs before the new info is built, so controls from a previous spell never stay
        /// visible. When canBeApplied is not Yes nothing is shown, but _info is still replaced, so
        /// the tap handlers see canChoose false and do nothing.
        /// </summary>
        public void Set(Model.UnitChooseInfo selectedCardInfo, IUserCardChooseResult chooseRequest, bool heroAbility)
        {
            _chooseRequest = chooseRequest;
            Clear();
            _info = new SpellChooseInfo(selectedCardInfo);
            if (selectedCardInfo.canBeApplied == Model.UnitApplyInfos.Yes)
            {
                var drv = Main.Game.GetModel();
                bool tutorialRunning = drv.tutorialSystem.isTutorialRunning;
                if (!tutorialRunning)
                {
                    Components.HintView.ShowHint(Locale.GetText("ET_SELECT_UNIT_TO_APPLY"), transform, 0.0f, Audio.EAudioEventTag.HintShow);
                }
                ShowButtons(_info, heroAbility);
                ShowPlayerActions();
            }
        }

        /// <summary>
        /// Both paw lists, the enemy's included, get the child for our faction id.
        /// </summary>
        public void SetPaws(int ourFractionId)
        {
            enemyPaws.ForEach(x=>x.AddChildById(ourFractionId));
            ourPaws.ForEach(x=>x.AddChildById(ourFractionId));
        }

        public void Clear()
        {
            totalField.SetActive(false);
            enemyPlayerSelection.SetActive(false);

            for (int i = 0; i < enemyColums.Length; i++)
            {
                enemyColums[i].SetActive(false);
                ourColumns[i].SetActive(false);
            }

            for (int i = 0; i < enemyRows.Length; i++)
            {
                enemyRows[i].SetActive(false);
                ourRows[i].SetActive(false);
            }
        }

        /// <summary>
        /// Each control is shown only when the info allows it; the heroAbility flag decides whether
        /// unit picks go to ChooseSpell or ChooseHeroAbilitySpell.
        /// </summary>
        private void ShowButtons(SpellChooseInfo info, bool heroAbility)
        {
            totalField.SetActive(info.canSelectAllField);
            enemyPlayerSelection.SetActive(info.canSelectEnemyHero);

            for (int i = 0; i < enemyColums.Length; i++)
            {
                enemyColums[i].SetActive(info.CanSelectEnemyColumn(i));
                ourColumns[i].SetActive(info.CanSelectOurColumn(i));
            }

            for (int i = 0; i < enemyRows.Length; i++)
            {
                enemyRows[i].SetActive(info.CanSelectEenmyRow(i));
                ourRows[i].SetActive(info.CanSelectOurRow(i));
            }

            if (info.targets != null && !heroAbility)
            {
                enemyPlayer.SelectTargetUnitsForSpell(info.targets, UnitSelected);
                ourPlayer.SelectTargetUnitsForSpell(info.targets, UnitSelected);
            }
            if (info.targets != null && heroAbility)
            {
                enemyPlayer.SelectTargetUnitsForSpell(info.targets, HeroAbilityUnitSelected);
                ourPlayer.SelectTargetUnitsForSpell(info.targets, HeroAbilityUnitSelected);
            }
        }

        /// <summary>
        /// unitAdd lets our player pick a cell from the single target's cells and sends that
        /// target's id. unitChooseMyAdd takes two steps: first pick one of our target units, then a
        /// cell from that unit's own allowed cells. First throws if the picked unit id has no
        /// entry.
        /// </summary>
        private void ShowPlayerActions()
        {
            if (_info.canAddUnit)
            {
                ourPlayer.SelectPlaceForSpell(_info.targetsWPoints[0].cells, selectedPlace =>
                {
                    PlaceSelected(_info.targetsWPoints[0].id, selectedPlace);
                });
            }

            if (_info.canCloneMyItem)
            {
                ourPlayer.SelectTargetUnitsForSpell(_info.targetWPointsIds, selectedUnit =>
                {
                    int selectedUnitId = selectedUnit.GetUnitId();
                    ourPlayer.SelectPlaceForSpell(_info.targetsWPoints
                        .First(unitwCell=>unitwCell.id == selectedUnitId).cells,
                        selectedPoint =>
                    {
                        PlaceSelected(selectedUnitId, selectedPoint);
                    });
                });
            }
        }
        /// <summary>
        /// Clears our player's hints before sending the payload built by GetPlaceTapSpell.
        /// </summary>
        private void PlaceSelected(int unitId, UIBoardItem selectedItem)
        {
            if (_info.canChoose == false)
                return;
            ourPlayer.ClearHints();
            _chooseRequest.ChooseSpell(_info.id, _info.GetPlaceTapSpell(unitId, selectedItem));
        }

        private void UnitSelected(UIBoardItem item)
        {
            if (_info.canChoose == false)
                return;
            _chooseRequest.ChooseSpell(_info.id, _info.GetUnitSelectSpell(item));
        }

        /// <summary>
        /// Hero ability picks send only the unit id, not a SpellInfo.
        /// </summary>
        private void HeroAbilityUnitSelected(UIBoardItem item)
        {
            if (_info.canChoose == false)
                return;
            _chooseRequest.ChooseHeroAbilitySpell(item.GetUnitId());
        }

        #region/*--------------------------------- UI Actions ---------------------------*/
        
        [UsedImplicitly]
        public void OnAllFieldTap()
        {
            if (_info.canChoose == false)
                return;
            // Whole-field spells send an empty SpellInfo.
            _chooseRequest.ChooseSpell(_info.id, new SpellInfo());
        }

        [UsedImplicitly]
        public void OnColumnTap(GameObject btn)
        {
            if (_info.canChoose == false)
                return;
            // Taps from buttons missing from the map are ignored.
            if (_columnsByGameObject.ContainsKey(btn))
            {
                _chooseRequest.ChooseSpell( _info.id, _info.GetColumnTapSpell(_columnsByGameObject[btn]));
            }
        }

        [UsedImplicitly]
        public void OnRowTap(GameObject btn)
        {
            if (_info.canChoose == false)
                return;
            if (_rowsByGameObject.ContainsKey(btn))
            {
                _chooseRequest.ChooseSpell( _info.id, _info.GetRowTapSpell(_rowsByGameObject[btn]));
            }
        }

        [UsedImplicitly]
        public void OnEnemyPlayerTep()
        {
            if (_info.canChoose == false)
                return;
            _chooseRequest.ChooseSpell( _info.id, _info.GetEnemyHeroTapSpell());
        }
        #endregion
    }
}
