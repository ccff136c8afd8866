/*
 * Inspector buttons for trying unit card effects by hand on the assigned
 * UnitCardEffectsController. Effects that return an IAnimation are queued on the AnimationPlayer
 * that GetOrAddComponent gives for this object; the others are called straight on the controller.
 * Hit and FinalHit differ only in the numbers they pass.
 */
using System;
using M3;
using M3.Animations;
using M3Scripts.Animations;
using M3Scripts.Animations.Animations;
using UI.Battle.UnitCard;
using JetBrains.Annotations;
using M3.Components;
using UnityEngine;

namespace UI.Battle.Test
{
    public class TestUnitAnimations : MonoBehaviour
    {
        public UnitCardEffectsController EffectsController;

        [NorleTia.InspectorButton]
        public void Hit()
        {
            // Returns an animation, so it goes through PlayAnimation rather than running at once.
            PlayAnimation(EffectsController.Hit(8, 2));
        }

        [NorleTia.InspectorButton]
        public void FinalHit()
        {
            PlayAnimation(EffectsController.Hit(0, 1));
        }

        [NorleTia.InspectorButton]
        public void StunApply()
        {
            PlayAnimation(EffectsController.StunApply());
        }

        [NorleTia.InspectorButton]
        public void StunOff()
        {
            // StunOff, like ArmorOn and the selection and reset buttons, is called directly and
            // queues nothing.
            EffectsController.StunOff();
        }

        [NorleTia.InspectorButton]
        public void VeteranApply()
        {
            PlayAnimation(EffectsController.VeteranApply());
        }

        [NorleTia.InspectorButton]
        public void AttackAmplify()
        {
            // One method serves both buttons: AttackAmplify passes a positive second argument and
            // AttackWeak a negative one.
            EffectsController.AmplifyOrWeakMainAbility(2, 2);
        }

        [NorleTia.InspectorButton]
        public void AttackWeak()
        {
            EffectsController.AmplifyOrWeakMainAbility(1, -1);
        }

        [NorleTia.InspectorButton]
        public void ArmorApply()
        {
            PlayAnimation(EffectsController.ArmorApply());
        }

        [NorleTia.InspectorButton]
        public void ArmorOn()
        {
            EffectsController.ArmorOn();
        }


        [NorleTia.InspectorButton]
        public void PoisonApply()
        {
            PlayAnimation(EffectsController.PoisonApply());
        }


        [NorleTia.InspectorButton]
        public void FinalDamage()
        {
            PlayAnimation(EffectsController.BuildDestroy());
        }

        [NorleTia.InspectorButton]
        public void ResetCardAndSwitchOff()
        {
            EffectsController.ResetCardAndSwitchOff();
        }

        [NorleTia.InspectorButton]
        public void ResetCardAndSwitchOn()
        {
            EffectsController.ResetCardAndSwitchOn();
        }

        [NorleTia.InspectorButton]
        public void ShowSelection()
        {
            EffectsController.ShowSelection();
        }

        [NorleTia.InspectorButton]
        public void ShowSelectionBlocked()
        {
            EffectsController.ShowSelectionBlocked();
        }

        [NorleTia.InspectorButton]
        public void PlayFlyingTextHP()
        {
            // All three flying-text buttons call the DebugOnly variants with the same literal
            // text.
            EffectsController.PlayFlyingTextHpDebugOnly("HP_VALUE");
        }

        [NorleTia.InspectorButton]
        public void PlayFlyingTextMana()
        {
            EffectsController.PlayFlyingTextManaDebugOnly("HP_VALUE");
        }

        [NorleTia.InspectorButton]
        public void PlayFlyingText()
        {
            EffectsController.PlayFlyingTextDebugOnly("HP_VALUE");
        }

        /// <summary>
        /// Throws ArgumentNullException for a null animation before any component is looked up,
        /// then adds the animation to this object's AnimationPlayer.
        /// </summary>
        private void PlayAnimation([NotNull] IAnimation anim)
        {
            if (anim == null)
                throw new ArgumentNullException(nameof(anim));
            AnimationPlayer player = this.GetOrAddComponent<AnimationPlayer>();
            player.AddAnimation(anim);
        }
    }
}
