/*
 * Base for card animations aimed at a hero. The constructor requires the action to carry a hero
 * id, looks up that player's view on the board and keeps the view's effects controller, whose
 * transform is the animation's target.
 */
using System;
using JetBrains.Annotations;
using Model;
using UI.Battle.UnitCard;
using UnityEngine;

namespace UI.Battle.CardAnimations
{
    public abstract class HeroAnimation : CardAnimation
    {
        protected HeroAnimation(IBoardWithCards board, IBattleSingleAction action, AdditionalAnimationInfo settings, BatchOfAnimations currentBatch)
            : base(board, action, settings, currentBatch)
        {
            // This check runs after the base constructor; an action without a hero id fails with
            // an ArgumentException naming "action".
            if (!action.ContainsHeroId())
            {
                throw new ArgumentException("HeroId not defined", "action");
            }

            int heroId = action.GetHeroId();
            heroView = board.GetPlayerView(heroId);

            targetHero = heroView.GetEffectsController();
        }

        [NotNull]
        protected IPlayerView heroView { get; private set; }

        [NotNull]
        protected UnitCardEffectsController targetHero { get; private set; }

        public override Transform GetTargetTransform()
        {
            return targetHero.transform;
        }
    }
}
