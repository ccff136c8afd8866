/*
 * Builds a one-shot final-hit effect and picks the particle holder from the penetration count.
 */
using Audio;
using M3.Animations;
using UnityEngine;

namespace UI.Battle.UnitCard
{
    public class PenetrationEffect: MonoBehaviour
    {
        public float Time = 1f;

        [SerializeField]
        protected GameObject _singlePenetration;

        [SerializeField]
        protected GameObject _doublePenetration;

        [SerializeField]
        protected GameObject _triplePenetration;

        /// <summary>
        /// The holder is hidden first so it can restart, then the sound plays, the particles show
        /// for Time seconds and the holder is hidden again.
        /// </summary>
        private IAnimation CreateEffect(GameObject particleHolder)
        {
            var animation = new AnimationsPlayedOneByOne();
            animation.AppendAction(() => particleHolder.SetActive(false));
            animation.AppendAction(() => M3AudioController.PlayEvent(EAudioEventTag.BattleFinalHit));
            animation.AppendAction(() => particleHolder.SetActive(true));
            animation.AppendWaitForSeconds(Time);
            animation.AppendAction(() => particleHolder.SetActive(false));
            return animation;
        }

        public IAnimation CreateEffect(int countOfPenetrations)
        {
            // Counts of 1 or less, including zero and negatives, use the single effect. A count of
            // 2 uses the double effect, and 3 or more uses the triple; for example, 5 gives the
            // triple effect.
            if (countOfPenetrations < 2)
                return CreateEffect(_singlePenetration);

            return CreateEffect(countOfPenetrations == 2 ? _doublePenetration : _triplePenetration);
        }
    }
}
