/*
 * Plays a gem's disappearance as one timed sequence appended to a shared animation composite. The
 * gem waits in proportion to its grid distance from the first gem that disappeared, so removals
 * ripple outward. It may then scale the sprite along a style curve, plays a random explode sound,
 * shows a particle system and hides the sprite. Freeing the particle system is handed to a
 * separate cleanup sequence so the shared sequence does not wait for it.
 */
namespace M3.Components {
using System;
using DG.Tweening;
using JetBrains.Annotations;
using M3.Animations;
using UnityEngine;
using UnityEngine.Serialization;

[UsedImplicitly] public class GemDisappearAnimation : ElementEventHandler {
    [FormerlySerializedAs("PatricleSystemColor")]
    public Color ParticleSystemColor;
    public UISprite Sprite;
    public GemDisappearAnimationSettings Settings;

    #region ElementEventHandler

    private const float BTW_EXPLODE_TIME_GAP = 0.05f;

    /// <summary>
    /// The particle system is allocated and positioned at the sprite when the sequence is built,
    /// but stays inactive until its queued action runs.
    /// </summary>
    public override void OnDisappear(Point distanceFromFirstDisappearedElement,
        Animations.ICompositeOfAnimations animations, IElementDisappearContext context, DisappearStyle style) {
        // Manhattan distance in cells, where checked arithmetic throws on overflow. For example, a
        // distance of (2,3) gives 5, so this gem starts 5 × 0.05 = 0.25 s after the first one.
        int num = checked(distanceFromFirstDisappearedElement.x + distanceFromFirstDisappearedElement.y);
        GemDisappearParticleSystem gemDisappearParticleSystem = context.AllocateParticleSystem(ParticleSystemColor);
        gemDisappearParticleSystem.transform.position = Sprite.transform.position;
        // A null curve (no settings, or a style with no curve) skips scaling and plays the sound
        // before the gap instead of after the scale tween.
        var curve = Settings != null ? Settings.GetCurveForStyle(style) : null;
        animations.AppendWaitForSeconds(num * BTW_EXPLODE_TIME_GAP);
        if (curve == null) {
            AppendPlayExplode(animations);
        }

        animations.AppendWaitForSeconds(BTW_EXPLODE_TIME_GAP);

        if (curve != null) {
            // The curve's last key time serves as both the tween's end value and its duration. The
            // tweened time therefore runs from 0 to that key in real seconds, and each step sets a
            // uniform scale sampled from the curve.
            var duration = curve.keys[curve.keys.Length - 1].time;
            var time = 0.0f;
            var setTime = new DG.Tweening.Core.DOSetter<Single>(x => {
                time = x;
                var scaleValue = curve.Evaluate(time);
                Sprite.transform.localScale = new Vector3(scaleValue, scaleValue, scaleValue);
            });
            var getTime = new DG.Tweening.Core.DOGetter<Single>(() => time);
            animations.AppendAction(this, () => DG.Tweening.DOTween.To(getTime, setTime, duration, duration).WaitForCompletion());
            AppendPlayExplode(animations);
        }


        animations.AppendAction(() => { gemDisappearParticleSystem.gameObject.SetActive(true); });

        animations.AppendAction(() => { Sprite.gameObject.SetActive(false); });

        animations.AppendWaitForSeconds(BTW_EXPLODE_TIME_GAP);
        // Cleanup is pended through the context rather than waited on here, so the particles keep
        // playing for 0.5 s before their system is freed.
        animations.AppendAction(() => {
            var onDelete = new Animations.AnimationsPlayedOneByOne();
            onDelete.AppendWaitForSeconds(0.5f);
            onDelete.AppendAction(() => { context.FreeParticleSystem(gemDisappearParticleSystem); });
            context.PendAndPlayCleanupActions(onDelete);
        });
    }

    /// <summary>
    /// The sound is chosen inside the queued action, so the pick happens when the step plays. The
    /// integer Range excludes its upper bound, which yields 0, 1 or 2 to pick one of three sounds.
    /// </summary>
    private void AppendPlayExplode(Animations.ICompositeOfAnimations animations) {
        animations.AppendAction(() => {
            switch (UnityEngine.Random.Range(0, 3)) {
                case 0:
                    Audio.M3AudioController.PlayEventParallel(global::Audio.EAudioEventTag.GemsExplode1);
                    break;
                case 1:
                    Audio.M3AudioController.PlayEventParallel(global::Audio.EAudioEventTag.GemsExplode2);
                    break;
                case 2:
                    Audio.M3AudioController.PlayEventParallel(global::Audio.EAudioEventTag.GemsExplode3);
                    break;
            }
        });
    }

    #endregion

    /// <summary>
    /// Reactivates the sprite that the disappear sequence hides, so a re-enabled gem is visible
    /// again.
    /// </summary>
    [UsedImplicitlyAttribute]
    void OnEnable() { Sprite.gameObject.SetActive(true); }
}
}
