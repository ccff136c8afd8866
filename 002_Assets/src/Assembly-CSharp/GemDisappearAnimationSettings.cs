/*
 * Asset holding the scale curves used when gems disappear, chosen by disappear style. Accessing a
 * curve that is not assigned throws rather than returning null.
 */
namespace M3.Components {
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "GemDisappearAnimationSettings", menuName = "M3/Gem Disappear animation settings")]
public class GemDisappearAnimationSettings : ScriptableObject {
    #region Fields

    [SerializeField] protected AnimationCurve _tutotialDisappearScale;
    [SerializeField] protected AnimationCurve _normalDisappearScale;

    #endregion

    #region Properties

    public AnimationCurve tutorialCurve {
        get {
            if (_tutotialDisappearScale == null)
                throw new InvalidOperationException("Tutor curve is null");
            return _tutotialDisappearScale;
        }
    }

    public AnimationCurve normalCurve {
        get {
            if (_normalDisappearScale == null)
                throw new InvalidOperationException("Tutor curve is null");
            return _normalDisappearScale;
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Normal style deliberately yields null, which makes the caller skip scaling. TrainingArena
    /// maps to the normal curve, and every other style falls back to the tutorial curve.
    /// </summary>
    public AnimationCurve GetCurveForStyle(DisappearStyle style) {
        switch (style) {
            case DisappearStyle.Normal:
                return null;

            case DisappearStyle.TrainingArena:
                return normalCurve;

            default:
                return tutorialCurve;
        }
    }

    #endregion
}
}
