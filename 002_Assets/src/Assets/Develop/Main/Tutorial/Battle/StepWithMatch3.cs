/*
 * Base for tutorial steps that work on the match-3 board. It lazily finds the single Match3Driver
 * in the loaded scenes and the Match3FieldPathHilite attached to the same object, and caches both.
 * Reading pathHilite first also resolves and caches the driver.
 */
using System.Collections.Generic;
using System;
using JetBrains.Annotations;
using M3.Components;
using UnityEngine;

namespace Tutorial.Battle
{
    public abstract class StepWithMatch3 : TutorialStep
    {
        private Match3Driver _match3Driver;
        private Match3FieldPathHilite _pathHilite;

        [NotNull]
        protected Match3Driver match3Driver
        {
            get
            {
                // Unity's overloaded comparison treats a destroyed driver as null, so the search
                // runs again after destruction.
                if (_match3Driver != null)
                    return _match3Driver;
                
                Match3Driver[] drivers = UnityEngine.Object.FindObjectsOfType<Match3Driver>();

                // Zero or several active drivers throw, so the property never returns null.
                if (drivers.IsNullOrEmpty())
                    throw new InvalidOperationException("Match3Driver not found in current loaded scenes");

                if (drivers.Length > 1)
                    throw new InvalidOperationException("Too more Match3Drivers found in current loaded scenes");

                _match3Driver = drivers[0];
                return _match3Driver;
            }
        }
        
        [NotNull]
        protected Match3FieldPathHilite pathHilite
        {
            get
            {
                if (_pathHilite != null)
                    return _pathHilite;
                
                // The component must sit on the driver's own GameObject; children are not
                // searched.
                _pathHilite = match3Driver.GetComponent<Match3FieldPathHilite>();
                
                if (_pathHilite == null)
                    throw new InvalidOperationException("Attach Match3FieldPathHilite on the same object as Match3Driver");
                
                return _pathHilite;
            }
        }
    }
}
