/*
 * Base for tutorial steps that need the battle scene's BattleSceneDriver, which is found by a
 * scene search on first use and then cached.
 */
using System.Collections.Generic;
using System;
using UI.Battle;
using UnityEngine;

namespace Tutorial.Battle
{
    public abstract class StepWithBattleSceneDriver : TutorialStep
    {
        private BattleSceneDriver _battleSceneDriver;

        protected BattleSceneDriver battleSceneDriver
        {
            get
            {
                // Unity's bool check is also false for a destroyed driver, so a stale cache leads
                // to a fresh search.
                if (_battleSceneDriver)
                    return _battleSceneDriver;
                
                var drivers = UnityEngine.Object.FindObjectsOfType<BattleSceneDriver>();

                // Exactly one active driver must exist; finding none or several throws instead of
                // returning one.
                if (drivers.IsNullOrEmpty())
                    throw new InvalidOperationException("BattleSceneDriver not found in current loaded scenes");

                if (drivers.Length > 1)
                    throw new InvalidOperationException("Too more BattleSceneDriver found in current loaded scenes");

                _battleSceneDriver = drivers[0];
                return _battleSceneDriver;
            }
        }
    }
}
