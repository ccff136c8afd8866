/*
 * Inspector buttons that each add a punch animation of level One, Two or Three to Player, aimed at
 * this component's own transform. A new animation is built for every press.
 */
using NorleTia;
using M3.Animations;
using M3.Components;
using UnityEngine;

namespace UI.Battle.CardAnimations.Test
{
    public class AttackPunchFieldAnimationTest : MonoBehaviour
    {
        public AttackPunchFieldAnimation Animation;

        public AnimationPlayer Player;

        private void Play(AttackPunchFieldAnimation.Levels level)
        {
            Player.AddAnimation(Animation.CreatePunchAnimation(level, transform));
        }

        [InspectorButton]
        public void PlayOne()
        {
            Play(AttackPunchFieldAnimation.Levels.One);
        }

        [InspectorButton]
        public void PlayTwo()
        {
            Play(AttackPunchFieldAnimation.Levels.Two);
        }

        [InspectorButton]
        public void PlayThree()
        {
            Play(AttackPunchFieldAnimation.Levels.Three);
        }
    }
}
