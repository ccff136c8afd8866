/*
 * Obsolete editor helper whose inspector button adds a TestUnitAnimations component to the same
 * object, hands it this object's effects controller, then destroys itself.
 */
using System;
using M3Scripts.Animations;
using M3Scripts.Animations.Animations;
using UI.Battle.UnitCard;
using UnityEngine;

namespace UI.Battle.Test
{
    [Obsolete]
    public class TestEffects : MonoBehaviour
    {
        public UnitCardEffectsController EffectsController;

        [NorleTia.InspectorButton]
        public void Convert()
        {
            TestUnitAnimations comp = gameObject.AddComponent<TestUnitAnimations>();
            comp.EffectsController = EffectsController;
            DestroyImmediate(this);
        }
    }
}
