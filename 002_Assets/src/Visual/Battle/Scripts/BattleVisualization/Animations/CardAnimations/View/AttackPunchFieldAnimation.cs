/*
 * Shows one of three penetration effect objects at a target card for a fixed time, as a sequential
 * animation.
 */
namespace UI.Battle.CardAnimations
{
    using System;
    using M3.Animations;
    using UnityEngine;

    public class AttackPunchFieldAnimation : MonoBehaviour
    {
        public enum Levels
        {
            One,
            Two,
            Three,
        }

        [SerializeField]
        protected GameObject _rootObject;

        [SerializeField]
        protected GameObject _penetrationLevelOne;

        [SerializeField]
        protected GameObject _penetrationLevelTwo;

        [SerializeField]
        protected GameObject _penetrationLevelThree;

        [SerializeField]
        protected float _duration = 0.7f;

        /// <summary>
        /// Maps each level to its serialized object; values outside the three defined levels throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        private GameObject GetPenetrationByLevel(Levels level)
        {
            switch (level)
            {
                case Levels.One:
                    return _penetrationLevelOne;
                case Levels.Two:
                    return _penetrationLevelTwo;
                case Levels.Three:
                    return _penetrationLevelThree;
                default:
                    throw new ArgumentOutOfRangeException("level", level, null);
            }
        }

        /// <summary>
        /// The effect object is chosen now, so an unknown level throws here, but the target's
        /// position is read only when the animation plays; the effect stays active for _duration
        /// seconds, 0.7 by default.
        /// </summary>
        public IAnimation CreatePunchAnimation(Levels level, Transform targetCardPosition)
        {
            var effect = GetPenetrationByLevel(level);

            var animation = new AnimationsPlayedOneByOne();

            animation.AppendAction(() => _rootObject.transform.position = targetCardPosition.position);
            animation.AppendAction(() => effect.SetActive(true));
            animation.AppendWaitForSeconds(_duration);
            animation.AppendAction(() => effect.SetActive(false));

            return animation;
        }
    }
}
