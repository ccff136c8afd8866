/*
 * Drives the battle board's card visuals for both sides and implements IBoardWithCards.
 * ConstructOrUpdateBoardState must run first. It stores the game model, decides which battle-state
 * player is the local user, and hands each player's data and board to the matching PlayerView.
 * After that, ourPlayer and enemyPlayer are searched for cards by id, by owner and cell, or by a
 * predicate. Moves, swaps and card additions are applied to the UIBoardItem objects found this
 * way. Lookups that must succeed log some context and throw InvalidOperationException instead of
 * returning null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorleTia;
using JetBrains.Annotations;
using M3;
using UI.Battle.CardAnimations;
using UI.Battle.UnitCard;
using UI.Battle.VisualModel;
using UnityEngine;
using ICatalog = Model.ICatalog;
using IGameModel = Model.IGameModel;
using IPlayer = Model.IPlayer;
using FieldAnimations = UI.Battle.CardAnimations.FieldAnimations;

namespace UI.Battle
{
    public class CardsStateDriver : MonoBehaviour, IBoardWithCards
    {
        public PlayerView enemyPlayer;

        [CanBeNull]
        [SerializeField]
        protected FieldAnimations _enemyPlayerFieldAnimations;

        public PlayerView ourPlayer;

        [CanBeNull]
        [SerializeField]
        protected FieldAnimations _ourPlayerFieldAnimations;

        /// <summary>
        /// Set only by ConstructOrUpdateBoardState; the catalog property throws until then.
        /// </summary>
        IGameModel _model;

        protected IPlayer ourPlayerData { get; private set; }
        protected IPlayer enemyPlayerData { get; private set; }

        public UIBoardItem GetCardByPlayerAndPosition(int playerId, Point cell)
        {
            // Cells are matched per player, since each side has its own grid and the same Point
            // exists on both.
            UIBoardItem card = GetAllBoardCards().FirstOrDefault(p => p.playerId == playerId && p.position == cell);
            if (card != null)
            {
                return card;
            }

            Log.Trace("Cell: {0} PlayerId: {1}", cell, playerId);
            throw new InvalidOperationException("Cant find cell for card");
        }

        /// <summary>
        /// These getters guard against unassigned references, but GetAllBoardCards and the other
        /// methods below read the fields directly.
        /// </summary>
        public IPlayerView protagonist
        {
            get
            {
                if (ourPlayer != null)
                {
                    return ourPlayer;
                }

                throw new InvalidOperationException("Object not properly set");
            }
        }
        public IPlayerView antagonist
        {
            get
            {
                if (enemyPlayer != null)
                {
                    return enemyPlayer;
                }

                throw new InvalidOperationException("Object not properly set");
            }
        }
        public FieldAnimations protagonistFieldAnimations
        {
            get
            {
                if (_ourPlayerFieldAnimations == null)
                {
                    throw new InvalidOperationException("_ourPlayerFieldAnimations == null");
                }

                return _ourPlayerFieldAnimations;
            }
        }
        public FieldAnimations antagonistFieldAnimations
        {
            get
            {
                if (_enemyPlayerFieldAnimations == null)
                {
                    throw new InvalidOperationException("_enemyPlayerFieldAnimations == null");
                }

                return _enemyPlayerFieldAnimations;
            }
        }

        public IEnumerable<UIBoardItem> GetAllBoardCards()
        {
            // This is a lazy sequence: our cards come first, then the enemy's. A FirstOrDefault
            // over it stops at the first match, so a match on our side is found before any enemy
            // card is visited.
            foreach (UIBoardItem cardVisual in ourPlayer.cards)
            {
                yield return cardVisual;
            }

            foreach (UIBoardItem cardVisual in enemyPlayer.cards)
            {
                yield return cardVisual;
            }
        }

        public ICatalog catalog
        {
            get
            {
                if (_model == null)
                {
                    throw new InvalidOperationException("Model not set.");
                }

                return _model.catalog;
            }
        }

        public bool IsBoardContainsCard(int id)
        {
            return GetCardById(id) != null;
        }

        public UIBoardItem GetCardById(int id)
        {
            // Our side is searched first, and null is returned only when neither side holds the
            // id.
            return ourPlayer.GetBoardItemById(id) ?? enemyPlayer.GetBoardItemById(id);
        }

        public void CleanupBoard()
        {
            ourPlayer.CleanupBoard();
            enemyPlayer.CleanupBoard();
        }

        public void ActualizeMoveResult(int unitId, Point targetCell, int playerId)
        {
            // Finds the card by the unit it currently holds, then finds the destination by cell on
            // the same player's board.
            UIBoardItem card =
                GetAllBoardCards().FirstOrDefault(p => p.IsOccupiedByUnitWithId(unitId) && p.playerId == playerId);
            if (card == null)
            {
                throw new InvalidOperationException("Can not actualize move result. Card not found.");
            }

            UIBoardItem targetItem =
                GetAllBoardCards().FirstOrDefault(p => p.playerId == playerId && p.position == targetCell);
            if (targetItem == null)
            {
                throw new InvalidOperationException("Can not actualize move result. Target place not found.");
            }

            // A unit moved onto its own cell needs no animation.
            if (targetItem == card) return;

            // An occupied destination swaps the two units; an empty one just receives the moving
            // unit.
            if (targetItem.isOccupied)
            {
                MoveUnitWithAnimation.Swap(card, targetItem);
            }
            else
            {
                MoveUnitWithAnimation.Move(card, targetItem);
            }
        }

        public void ConstructOrUpdateBoardState(IGameModel model, Model.IBattleState battleState)
        {
            _model = model;

            long ourId = model.userInfo.userId;
            // Decides which entry is ours by comparing the first player's id with the user's id.
            // If players[0] has the user's id, ours is index 0 and the enemy is 1; otherwise ours
            // is 1 and the enemy is 0. playersBoards is indexed the same way.
            long firstId = battleState.players[0].playerId;

            int playerIndex = firstId == ourId ? 0 : 1;
            int enemyIndex = firstId == ourId ? 1 : 0;

            ourPlayerData = battleState.players[playerIndex];
            enemyPlayerData = battleState.players[enemyIndex];

            // Both views receive our hero's faction id, not each player's own.
            int factionId = ourPlayerData.hero.idFaction;
            ourPlayer.Set(model, ourPlayerData, battleState.playersBoards[playerIndex], factionId);
            enemyPlayer.Set(model, enemyPlayerData, battleState.playersBoards[enemyIndex], factionId);
            // In tutorial games the board card info windows are switched off on both sides.
            DisableCardInfoWindow(battleState.gameType == Model.GameTypes.Tutorial);
        }

        public void DisableCardInfoWindow(bool disable)
        {
            enemyPlayer.disableBoardCardInfo = disable;
            ourPlayer.disableBoardCardInfo = disable;
        }

        [NotNull]
        public UIBoardItem AddCard(Model.IUnitBoardAdd cardAddInfo)
        {
            UIBoardItem card = GetCardByPlayerAndPosition(cardAddInfo.playerId, cardAddInfo.cell);
            // Re-adding the same unit to its own cell is allowed and just updates it; only a
            // different unit already on the cell is an error.
            if (card.isOccupied && !card.IsOccupiedByUnitWithId(cardAddInfo.unit.id))
            {
                Log.Trace("Cell: {0} Player: {1} Occupied by: {2}, this found while adding: {3}",
                    card.position, card.playerId, card.GetUnitId(), cardAddInfo.unit.id);

                throw new InvalidOperationException("Try add card on occupied place.");
            }

            card.Update(cardAddInfo.unit);

            return card;
        }

        [NotNull]
        public UnitCardEffectsController GetCardEffectsController(int id)
        {
            UIBoardItem card = GetCardById(id);

            if (card == null)
            {
                Log.Trace("Card id: {0}", id);
                throw new InvalidOperationException("Card not found on field.");
            }

            // The card was found; a null controller is reported below with the card's object name
            // logged.
            UnitCardEffectsController controller = card.GetActionsPlayer();
            if (controller != null)
            {
                return controller;               
            }

            Log.Trace("Card id: {0}", id);
            Log.Trace("Object name: {0}", card.name);
            throw new InvalidOperationException("Effects not properly set");
        }

        /// <summary>
        /// Yields our matching occupied items before the enemy's, and passes the same predicate
        /// unchanged to each PlayerView.
        /// </summary>
        protected IEnumerable<UIBoardItem> GetOccupiedBoardItemsByIds(Predicate<int> isIdMatches)
        {
            foreach (UIBoardItem item in ourPlayer.GetOccupiedBoardItemsByIds(isIdMatches))
            {
                yield return item;
            }

            foreach (UIBoardItem item in enemyPlayer.GetOccupiedBoardItemsByIds(isIdMatches))
            {
                yield return item;
            }       
        }
    }
}
