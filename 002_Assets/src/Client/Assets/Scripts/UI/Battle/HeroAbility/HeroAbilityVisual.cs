/*
 * Displays one hero ability. It shows the ability's icon, a fill bar and "current / price" text
 * for its charge, an effect once it is fully charged, and an animated description panel. Set
 * stores the ability and draws it unless updates are locked, and IncrementValue changes the
 * locally tracked progress and plays a sound. Animation events keep descrOpened up to date, and a
 * tap handled by ShowDescription raises OnAbilityTap. CreateApplyAnimation builds a sequence that
 * flips the card; after the flip, descriptions are ignored until the object is enabled again.
 */
using NorleTia;
using JetBrains.Annotations;
using UI.Components;
using UI.Battle.UnitCard;
using System;
using System.Linq;
using M3;
using M3.Animations;
using Model;
using UnityEngine;

namespace UI.Battle.HeroAbility
{
    public class HeroAbilityVisual : MonoBehaviour
    {
        #region Public fields

        public UnitFactory unitFactory;

        public Animator animator;

        public UILabel abilityProgressValue;

        public UILabel abilityDescription;

        public Transform abilityIcon;

        public UISprite fillProgress;

        public GameObject abilityReadyFX;

        #endregion

        #region Constants

        const string ANIMATOR_TAP_PARAM_NAME = "tap";

        const string TRIGGER_FLIP = "flipToObverce";
        const string TRIGGER_RESET = "reset";

        #endregion

        #region Own Fields

        IHeroAbility _ability;
        IUnitInfo _abilityInfo;
        /// <summary>
        /// The progress as displayed. Set starts it from the ability's spellProgress, and after
        /// that only IncrementValue changes it.
        /// </summary>
        int _currentProgress;
        bool _isProtagonist;
        bool _alreadyApplied;
        /// <summary>
        /// While true, Set stores data but does not redraw; unlocking redraws at once with the
        /// stored data.
        /// </summary>
        bool _updateLocked;

        public event Action OnAbilityTap;

        #endregion

        public bool descrOpened { get; private set; }

        public bool descriptionDisabledWhileTutorial { private get; set; }

        public bool isOpponentAbility
        {
            get { return _isProtagonist; }
        }

        public bool isUpdatelocked
        {
            get
            {
                return _updateLocked;
            }

            set
            {
                _updateLocked = value;
                if (!_updateLocked)
                {
                    RefreshAbility();
                }
            }
        }

        #region Public methods

        void RefreshAbility()
        {
            if (unitFactory == null)
            {
                throw new InvalidOperationException("Unit factory is null");
            }

            if (abilityIcon == null)
            {
                throw new InvalidOperationException("Ability icon is null");
            }

            if (_abilityInfo == null)
            {
                throw new InvalidOperationException("Ability info is null");
            }

            unitFactory.CreateImage(abilityIcon, _abilityInfo.code);
            ShowAbilityProgress();
        }

        public void Set(IHeroAbility ability, IUnitInfo abilityInfo, bool isProtagonist)
        {
            _ability = ability;
            _isProtagonist = isProtagonist;
            _abilityInfo = abilityInfo;

            if (abilityDescription != null)
            {
                // A description equal to "0" is replaced by text built from the unit info; any
                // other value is shown as it is.
                if (abilityInfo.description == "0")
                {
                    abilityDescription.text = UnitDescriptionBuilder.GetAbilitiesDescription(abilityInfo);
                }
                else
                {
                    abilityDescription.text = abilityInfo.description;
                }
            }

            _currentProgress = ability.spellProgress;
            if (!isUpdatelocked)
            {
                RefreshAbility();
            }
        }

        public void IncrementValue(int amount)
        {
            _currentProgress += amount;
            ShowAbilityProgress();
            PlaySound(amount);
        }

        #endregion

        #region Private methods

        void ShowAbilityProgress()
        {
            if (_ability == null)
            {
                throw new InvalidOperationException("Ability is null");
            }

            // Clamped to the price so the bar and text never exceed full. For example, progress 7
            // with price 5 shows "5 / 5" and fill 1, while progress 3 gives fill 0.6. The ready
            // effect uses the unclamped value.
            int currentValue = Mathf.Min(_currentProgress, _ability.spellPrice);
            float fillAmount = (float) currentValue / _ability.spellPrice;

            fillProgress.fillAmount = fillAmount;

            if (abilityProgressValue != null)
            {
                abilityProgressValue.text =  currentValue + " / " + _ability.spellPrice;
            }

            if (abilityReadyFX != null)
            {
                abilityReadyFX.SetActive(_currentProgress >= _ability.spellPrice);
            }
        }

        void PlaySound(int amount)
        {
            // Once progress is at or above the price, every further increment plays the full
            // sound. A negative amount below the price plays nothing.
            if (_currentProgress >= _ability.spellPrice)
            {
                Audio.M3AudioController.PlayEvent(Audio.EAudioEventTag.AbilityFull);
            }
            else if (amount >= 0)
            {
                Audio.M3AudioController.PlayEvent(Audio.EAudioEventTag.AbilityCounterIncrease);
            }
        }

        #endregion

        public IAnimation CreateApplyAnimation()
        {
            var animation = new AnimationsPlayedOneByOne();

            // Waits while the animator's object is inactive in the hierarchy, then triggers the
            // flip, then holds for 1.5 seconds before the sequence ends.
            animation.AppendWaitWhile(() => animator.gameObject.activeInHierarchy == false, 5f);
            animation.AppendAction(PlayApply);
            animation.AppendWaitForSeconds(1.5f);

            return animation;
        }

        void PlayApply()
        {
            if (!animator.gameObject.activeInHierarchy)
            {
                throw new InvalidOperationException("Cant play hero ability, view is not visible");
            }

            // Both triggers are cleared before the flip is set, so no earlier pending trigger
            // remains alongside it.
            animator.ResetTrigger(TRIGGER_RESET);
            animator.ResetTrigger(TRIGGER_FLIP);
            animator.SetTrigger(TRIGGER_FLIP);

            // Blocks ShowDescription until OnEnable clears this flag.
            _alreadyApplied = true;
        }

        public void ResetFlipState()
        {
        }

        #region Descr open/close

        /// <summary>
        /// Marked as used implicitly, so it is invoked from outside the shown code; descrOpened is
        /// set only by this method and OnDescriptionStartClosing, not by the tap itself.
        /// </summary>
        [UsedImplicitly]
        public void OnDecriptionStartOpening()
        {
            descrOpened = true;
        }

        [UsedImplicitly]
        public void OnDescriptionStartClosing()
        {
            descrOpened = false;
        }

        public void OpenCloseDescription()
        {
            // The panel closes by itself when the ability is not yet charged or does not belong to
            // our player; only our own charged ability keeps it open.
            bool autoClose = _currentProgress < _ability.spellPrice || !_isProtagonist;

            animator.SetBool("autoClose", autoClose);
            animator.SetTrigger(ANIMATOR_TAP_PARAM_NAME);
        }

        [UsedImplicitly]
        public void ShowDescription()
        {
            if (_alreadyApplied)
            {
                return;
            }

            // When descriptions are disabled for the tutorial, the panel is not animated, but the
            // tap is still reported to listeners.
            if (!descriptionDisabledWhileTutorial)
            {
                OpenCloseDescription();
            }

            OnAbilityTap.Fire();
        }

        public void TryCloseDescription()
        {
            if (descrOpened)
            {
                OpenCloseDescription();
            }
        }

        void OnEnable()
        {
            _alreadyApplied = false;
        }

        #endregion
    }
}
