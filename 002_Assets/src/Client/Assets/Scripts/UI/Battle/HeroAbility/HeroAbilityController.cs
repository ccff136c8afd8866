/*
 * Connects a hero's ability button to the unit-card selector. A tap on abiliyVisual marks a
 * pending tap. If the ability is charged (progress at least price), belongs to our own player and
 * has been activated for choosing, the selector is switched into hero-ability-spell mode and the
 * pending tap is cleared. Otherwise the tap stays pending, and ActivateHeroAbilityChoose retries
 * it if the description is open at that time. While a tap is pending, requests to close the
 * description are ignored.
 */
using System.Collections.Generic;
using Model;
using UI.Battle.UnitCard;
using UnityEngine;
using UI.Components;

namespace UI.Battle.HeroAbility
{
    public class HeroAbilityController : MonoBehaviour
    {
        #region Public Fields

        public HeroAbilityVisual[] abilityVisuals;
        /// <summary>
        /// The only visual whose tap event, description and animations this controller uses; the
        /// abilityVisuals array only receives data in Set.
        /// </summary>
        public HeroAbilityVisual abiliyVisual;
        #endregion

        #region Other Fields
        
        [SerializeField]
        protected UserUnitCardSelectorController _cardSelector;

        IHeroAbility _heroAbility;
        bool _isProtagonist;
        bool _isActivated;
        bool _pendingTap;

        #endregion

        public bool disableDescription
        {
            set { abiliyVisual.descriptionDisabledWhileTutorial = value; }
        }

        #region Unity Callbacks

        void Awake()
        {
            // Subscribed here and removed in OnDestroy, so the visual holds no handler of a
            // destroyed controller.
            abiliyVisual.OnAbilityTap += OnAbilityTap;
        }

        #endregion

        public void ActivateHeroAbilityChoose(IHeroAbility ability)
        {
            _isActivated = true;
            _heroAbility = ability;

            // Retries a tap that arrived before activation, but only when the description panel is
            // already open.
            if (_pendingTap)
            {
                if (abiliyVisual.descrOpened)
                {
                    ShowAbilitySelection();
                }
            }
        }

        public void Set(IHeroAbility ability, ICatalog catalogue, bool isProtagonist)
        {
            _heroAbility = ability;
            _isProtagonist = isProtagonist;
            IUnitInfo abilityInfo = catalogue.GetUnitById(ability.idDictionary);

            abilityVisuals.ForEach(x => x.Set(_heroAbility, abilityInfo, isProtagonist));
        }

        public void DeactivateHeroAbilityChoose()
        {
            _isActivated = false;
            TryCloseDescription();
        }

        #region On abillity click

        void OnAbilityTap()
        {
            _pendingTap = true;

            // If the description is already open, the tap is left pending instead of starting the
            // selection right away.
            if (_isProtagonist && !abiliyVisual.descrOpened)
            {
                ShowAbilitySelection();
            }
        }

        void ShowAbilitySelection()
        {
            // Each early return below keeps _pendingTap set, so a later activation can still
            // complete the tap.
            if (_heroAbility.spellProgress < _heroAbility.spellPrice)
            {
                return;
            }

            // Only our user
            if (!_isProtagonist)
            {
                return;
            }

            // can be activated and deactivated on switching
            if (!_isActivated)
            {
                return;
            }

            bool inTutorial = Main.Game.GetModel().tutorialSystem.isTutorialRunning;
            if (!inTutorial)
            {
                // The hint appears only outside the tutorial, but selection mode starts either
                // way.
                HintView.ShowHint(Locale.GetText("ET_SELECT_UNIT_TO_APPLY"), transform, 0, Audio.EAudioEventTag.HintShow);
            }
            _cardSelector.SelectHeroAbilitySpell();

            _pendingTap = false;
        }

        public void TryCloseDescription()
        {
            if (_pendingTap)
            {
                return;
            }

            abiliyVisual.TryCloseDescription();
        }

        #endregion

        public M3.Animations.IAnimation CreateApplyAnimation()
        {
            return abiliyVisual.CreateApplyAnimation();
        }

        public void OnChooseScreenOpening()
        {
            abiliyVisual.ResetFlipState();
        }

        void OnDestroy()
        {
            abiliyVisual.OnAbilityTap -= OnAbilityTap;
        }
    }
}
