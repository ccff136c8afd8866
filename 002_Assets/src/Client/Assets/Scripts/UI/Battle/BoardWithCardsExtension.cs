/*
 * Extension helpers for a board that has two player views. Given a hero id or a player id, they
 * find which side it belongs to and return that side's view, card effects controller or field
 * animations. Lookups either match an id or compare views by reference. Each one throws when no
 * side matches, so none of them returns null.
 */
using JetBrains.Annotations;
using System;
using M3;
using Model;
using UI.Battle.CardAnimations;
using UI.Battle.UnitCard;
using UI.Battle.VisualModel;
using UnityEngine;

namespace UI.Battle
{
    public static class BoardWithCardsExtension
    {
        [NotNull]
        public static IPlayerView GetPlayerView([NotNull] this IBoardWithCards board, int heroId)
        {
            if (board == null)
            {
                throw new ArgumentNullException("board");
            }

            // The antagonist is tested first, so if both heroes carried the same id the enemy view
            // would be returned.
            if (board.antagonist.playerInfo.hero.id == heroId)
            {
                return board.antagonist;
            }

            if (board.protagonist.playerInfo.hero.id == heroId)
            {
                return board.protagonist;
            }

            // Neither hero on this board has the given id.
            throw new ArgumentOutOfRangeException("heroId");
        }

        [NotNull]
        public static UnitCardEffectsController GetEffectsControllerForHeroId([NotNull]this IBoardWithCards board, int heroId)
        {
            return board.GetPlayerView(heroId).GetEffectsController();
        }

        public static FieldAnimations GetMyFieldAnimations([NotNull] this IBoardWithCards board, [NotNull] IPlayerView heroView)
        {
            if (board == null)
            {
                throw new ArgumentNullException("board");
            }

            if (heroView == null)
            {
                throw new ArgumentNullException("heroView");
            }

            // Matching here is by reference on the view object, not by any id.
            if (board.protagonist == heroView)
            {
                return board.protagonistFieldAnimations;
            }
            
            if (board.antagonist == heroView)
            {
                return board.antagonistFieldAnimations;
            }

            throw new InvalidOperationException("Item not found");
        }

        public static FieldAnimations GetFieldAnimations([NotNull] this IBoardWithCards board, long playerId)
        {
            if (board == null)
            {
                throw new ArgumentNullException("board");
            }

            // This overload matches on the player id (a long) rather than the hero id, and checks
            // the protagonist first.
            if (board.protagonist.playerInfo.playerId == playerId)
            {
                return board.protagonistFieldAnimations;
            }

            if (board.antagonist.playerInfo.playerId == playerId)
            {
                return board.antagonistFieldAnimations;
            }

            throw new InvalidOperationException("Item not found");
        }
    }
}
