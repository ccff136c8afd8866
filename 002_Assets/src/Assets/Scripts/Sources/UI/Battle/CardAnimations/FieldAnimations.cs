/*
 * Builds the battlefield-wide animations: timed mass attack and mass heal effects, punches passed
 * on to AttackPunch, and spell animations passed on to SpellEffects. Awake hides the two effect
 * objects. Each mass factory returns a sequence that turns its object on, waits three seconds and
 * turns it off again. A factory returns null when its object or controller is not assigned, so
 * callers must handle null.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using M3.Animations;
using UI.Battle.CardAnimations.SpellEffects;
using UI.Battle.VisualModel;
using UnityEngine;

namespace UI.Battle.CardAnimations
{
    public class FieldAnimations : MonoBehaviour
    {
        #region effects
        public GameObject MassAttack;
        public GameObject MassHeal;
        #endregion effects

        #region components
        public SpellEffectsController SpellEffects;

        public AttackPunchFieldAnimation AttackPunch;
        #endregion components

        [UsedImplicitly]
        private void Awake()
        {
            // Unity's object truth test is false for an unassigned or destroyed object, so a
            // missing effect is skipped rather than throwing.
            if (MassAttack)
            {
                MassAttack.SetActive(false);
            }
            if (MassHeal)
            {
                MassHeal.SetActive(false);
            }
        }

        public IAnimation CreateMassAttackAnimation()
        {
            if (!MassAttack)
            {
                return null;
            }

            // The object is toggled only when the sequence plays, not when it is built, and stays
            // visible for a fixed 3 seconds.
            var sequence = new AnimationsPlayedOneByOne();
            sequence.AppendAction(() => MassAttack.SetActive(true));
            sequence.AppendWaitForSeconds(3f);
            sequence.AppendAction(() => MassAttack.SetActive(false));
            return sequence;
        }

        public IAnimation CreateMassHealAnimation()
        {
            if (!MassHeal)
            {
                return null;
            }

            var sequence = new AnimationsPlayedOneByOne();
            sequence.AppendAction(() => MassHeal.SetActive(true));
            sequence.AppendWaitForSeconds(3f);
            sequence.AppendAction(() => MassHeal.SetActive(false));
            return sequence;
        }

        public IAnimation CreatePunchAnimation(AttackPunchFieldAnimation.Levels level, Transform targetCardPosition)
        {
            return AttackPunch.CreatePunchAnimation(level, targetCardPosition);
        }

        [CanBeNull]
        public IAnimation CreateSpellAnimation(SpellEffectInfo effectInfo, List<UIBoardItem> targets)
        {
            // A missing or already destroyed controller makes this log the spell's card code and
            // return null instead of an animation.
            if (SpellEffects)
            {
                return SpellEffects.CreateSpellAnimation(effectInfo, targets);
            }
            else
            {
                NorleTia.Log.Error("SpellSffects not set or scene unload in progress. For spell card: {0}", effectInfo.cardCode);
                return null;
            }
        }
    }
}
