/*
 * Shows one side's battle board and hero panel and routes taps on its six card slots to whichever
 * interaction is active. Set stores the player, builds the card visuals once, creates a board
 * model from the first non-null board and passes the player to the Player panel. Spell targeting
 * installs onTapCell with its highlighted cells, card placement installs _placeContext, and unit
 * moves install _moveContext. OnTap checks these in that order and otherwise opens the tapped
 * card's info window. ClearHints drops all three. Calls that need the board throw
 * InvalidOperationException until a non-null board has been set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Battle;
using NorleTia;
using JetBrains.Annotations;
using M3;
using Model;
using UI.Battle.UnitCard;
using UI.Battle.VisualModel;
using UI.Components;
using UnityEngine;

namespace UI.Battle
{
  /// <summary>
  /// The contract external battle systems use to drive one player's board: set its state, find
  /// board items, start spell or move interactions and update hero stats.
  /// </summary>
  public interface IPlayerView
  {
    void Set([NotNull] IGameModel model, [NotNull] IPlayer battleStatePlayer, [CanBeNull] IBoard battleStatePlayersBoard, int ourPlayerFactionid);
    // USE FROM EXTERNAL SYSTEM TO SET UP SOME VIEW STATE EMULATING SERVER RESULTS
    
    [NotNull]
    UIBoardItem GetBoardItemById(int id);
    // USE FROM EXTERNAL SYSTEM FOR INTERACTION/ANIMATIONS, e.g., in some spells for units flying
    
    [CanBeNull, ItemNotNull]
    IEnumerable<UIBoardItem> GetOccupiedBoardItemsByIds(Predicate<int> isIdMatches);
    // USE FROM EXTERNAL SYSTEM FOR INTERACTION/ANIMATIONS, e.g., in some spells for shrinking target
    
    void SelectTargetUnitsForSpell([NotNull] int[] targetUnitsIds, [NotNull] Action<UIBoardItem> onTap);
    // USE in PlayerInteraction for for some spells
    
    void SelectPlaceForSpell([NotNull] Point[] cells, [NotNull] Action<UIBoardItem> onTap);
    // USE in PlayerInteraction for for some spells
    
    void MoveCards([NotNull] UnitMoveInfo[] moveInfos, [NotNull] Action<UnitMoveResult[]> onMoveUnits, [CanBeNull] IMoveUnitHint moveUnitHint);
    // run move cards context moving.
    void ClearHints();
    // cancel move context

    [NotNull] UnitCardEffectsController GetEffectsController();
    [NotNull] IPlayer playerInfo { get; }

    void SetMana(int newMana);
    void SetHealth(int newHealth);
    void SetNextFatigueDamage(int nextFatigueDamage);
  }
  
  
  
  public class PlayerView : MonoBehaviour, IPlayerView
  {
    private const string UNIT_PREFIX = "unit_";

    public PrefabsCreator.Prefabs cardType;
    public Transform[] line1Places;
    public Transform[] line2Places;
    public Player player;
    public UnitFactory heroFactory;
    public BattleSystemEvents BattleSystemEvents;

    [CanBeNull]
    private BoardVisualModel _board;

    private MoveUnit _moveContext;
    private PlaceUnit _placeContext;
    private UnitCardVisual[] _unitCards;

    private IPlayer _playerInfo;

    public bool disableBoardCardInfo { get; set; }

    /// <summary>
    /// Cells highlighted by the current spell selection. Taps on other cells fall through to move,
    /// place or info handling.
    /// </summary>
    private HashSet<UIBoardItem> _iconsWaitingForInteraction = new HashSet<UIBoardItem>();
    private event Action<UIBoardItem> onTapCell;

    public void Set(IGameModel model, IPlayer battleStatePlayer, IBoard battleStatePlayersBoard,
      int ourPlayerFactionid)
    {
      playerInfo = battleStatePlayer;
      SetBoard(battleStatePlayersBoard, ourPlayerFactionid);
      player.Set(playerInfo, heroFactory, model);
    }

    public UIBoardItem GetBoardItemById(int id)
    {
      if (_board == null)
      {
        throw new System.InvalidOperationException("_board == null");
      }
      return _board.GetBoardItemById(id);
    }
    
    public IEnumerable<UIBoardItem> GetOccupiedBoardItemsByIds(Predicate<int> isIdMatches)
    {
      if (_board == null)
      {
        throw new System.InvalidOperationException("_board == null");
      }
      return _board.GetOccupiedBoardItemsByIds(isIdMatches);
    }
    
    public void SelectPlaceForCard(UnitChooseInfo chooseUnit, IUserCardChooseResult chooseRequest)
    {
      // Any pending spell tap handler is dropped. A place context is created only when the card
      // can be applied, otherwise the previous one is kept.
      onTapCell = null;
      if (chooseUnit.canBeApplied == UnitApplyInfos.Yes)
      {
        _placeContext = new PlaceUnit(_board, chooseUnit, chooseRequest);
      }
    }

    public void SelectTargetUnitsForSpell(int[] targetUnitsIds, Action<UIBoardItem> onTap)
    {
      if (_board == null)
      {
        throw new System.InvalidOperationException("_board == null");
      }
      _board.HideAllHintsAndSelections();
      // Replaces the whole waiting set, so only the newly selected units respond to onTap.
      _iconsWaitingForInteraction = _board.SelectUnitsByIdsAndReturnSelected(targetUnitsIds);
      onTapCell = onTap;
      OnFieldCardsHilited();
    }

    private void OnFieldCardsHilited()
    {
      if (BattleSystemEvents != null)
      {
        BattleSystemEvents.OnFieldCardsHilited();
      }
    }

    public void SelectPlaceForSpell(Point[] cells, Action<UIBoardItem> onTap)
    {
      if (_board == null)
      {
        throw new System.InvalidOperationException("_board == null");
      }
      _board.HideAllHintsAndSelections();
      _iconsWaitingForInteraction = _board.ShowPointHintsAndReturnShowed(cells);
      onTapCell = onTap;
      OnFieldCardsHilited();
    }
    
    public void ClearHints()
    {
      onTapCell = null;
      _placeContext = null;
      if (_board != null)
      {
        _board.HideAllHintsAndSelections();
      }
      if (_moveContext != null)
      {
        // The active move ends through FinishMoveSilent, while OnOkMove ends it with FinishMove.
        _moveContext.FinishMoveSilent();
        _moveContext = null;
      }
    }
    
    public void MoveCards(UnitMoveInfo[] moveInfos, [NotNull] Action<UnitMoveResult[]> onMoveUnits, IMoveUnitHint moveUnitHint)
    {
      if (_board == null)
      {
        throw new System.InvalidOperationException("_board == null");
      }
      // Only one move may run at a time. A second call passes null to the callback instead of
      // replacing the active move.
      if (_moveContext != null)
      {
        Log.Error("MoveCards: move context already present.");
        onMoveUnits.Fire(null);
        return;
      }

      // An empty move list also completes at once with null, and no move context is created.
      if (moveInfos.IsNullOrEmpty())
      {
        Log.Error("MoveCards: moveInfos is null or empty - nothing to do");
        onMoveUnits.Fire(null);
        return;
      }
      
      _moveContext = new MoveUnit(_board, moveInfos, moveUnitHint, onMoveUnits);
    }

    public void CleanupBoard()
    {
      if (_unitCards != null)
      {
        foreach (var unitCardView in _unitCards)
        {
          // Resets every card visual. The board model and the stored player stay as they are.
          unitCardView.GetActionsPlayer().ResetCardAndSwitchOff();
        }
      }
    }

    public IEnumerable<UIBoardItem> cards
    {
      get
      {
        if (_board == null)
        {
          throw new System.InvalidOperationException("Board not initialized.");
        }
        return _board.boardItems;
      }
    }

    public UnitCardEffectsController GetEffectsController()
    {
      return player.GetEffectsController();
    }

    public IPlayer playerInfo
    {
      get
      {
        // Throws until Set has run, so the interface can declare this property never null.
        if (_playerInfo == null)
        {
          throw new System.InvalidOperationException("PlayerVew not initialized yet.");
        }
        return _playerInfo;
      }
      private set { _playerInfo = value; }
    }

    private void SetBoard(IBoard board, int ourPlayerFactionId)
    {
      if (_unitCards == null)
      {
        // Card visuals are built on the first Set even when the board is null, so taps can be
        // wired before any board exists.
        SetUpCardPrefabs();
      }

      if (board == null)
      {
        return;
      }

      if (_board == null)
      {
        // The board model is created once with the first board's playerId. Later boards only
        // update it.
        _board = new BoardVisualModel(_unitCards, board.playerId);
      }

      _board.UpdateBoard(board, ourPlayerFactionId);
    }

    /// <summary>
    /// Creates card places
    /// </summary>
    private void SetUpCardPrefabs()
    {
      if (_unitCards != null)
      {
        return;
      }

      // Six fixed slots: line1Places fill slots 0 to 2 and line2Places fill 3 to 5. With three
      // places each, step 0 fills slots 0 and 3.
      _unitCards = new UnitCardVisual[6];

      for (var i = 0; i < line1Places.Length || i < line2Places.Length; ++i)
      {
        if (i < line1Places.Length)
        {
          _unitCards[i] = PrefabsCreator.CreatePrefab<UnitCardVisual>(cardType, line1Places[i]);
        }

        if (i < line2Places.Length)
        {
          _unitCards[i + 3] = PrefabsCreator.CreatePrefab<UnitCardVisual>(cardType, line2Places[i]);
        }
      }

      // Every slot must have been filled above, so each line needs three places before callbacks
      // are set up.
      for (var i = 0; i < _unitCards.Length; ++i)
      {
        // Each card's index is turned into a board item only when tapped, so a tap before a board
        // exists throws.
        _unitCards[i].SetUpTapCallBack<int>(index => OnTap(GetBoardItemByIndex(index)), i);
        // Names the slots unit_0 to unit_5.
        _unitCards[i].name = UNIT_PREFIX + i;
      }
    }

    [NotNull]
    private UIBoardItem GetBoardItemByIndex(int index)
    {
      if (_board == null)
      {
        throw new System.InvalidOperationException("Board not initialized.");
      }
      return _board.GetBoardItemByIndex(index);
    }

    [UsedImplicitly]
    public void OnOkMove()
    {
      if (_moveContext == null)
      {
        return;
      }

      _moveContext.FinishMove();
      // Clears the context after finishing so later taps stop reaching it and MoveCards can start
      // again.
      _moveContext = null;

      if (_board != null)
      {
        _board.HideAllHintsAndSelections();
      }
    }

    public void OnTimerIsUp()
    {
      if (_moveContext == null)
      {
        return;
      }

      // Ends the move without hiding hints, unlike OnOkMove.
      _moveContext.FinishMoveSilent();
      _moveContext = null;
    }

    private void OnTap(UIBoardItem boardCell)
    {
      // A spell selection takes priority, but only for cells in the waiting set.
      if (onTapCell != null && _iconsWaitingForInteraction.Contains(boardCell))
      {
        onTapCell.Fire(boardCell);
        if (BattleSystemEvents != null)
        {
          BattleSystemEvents.OnIconOnFieldTapped();
        }
      }
      else if (_moveContext != null)
      {
        _moveContext.ProcessTap(boardCell);
      }
      else if (_placeContext != null && _placeContext.ProcessTap(boardCell))
      {
        _placeContext = null;
        if (BattleSystemEvents != null)
        {
          BattleSystemEvents.OnCardPlaced();
        }
      }
      else if (!disableBoardCardInfo && boardCell.isOccupied)
      {
        boardCell.ShowInfoWindow();
      }
    }

    public void SetHealth(int newHealth)
    {
      player.healthValue.Setup(newHealth);
    }
    
    public void SetNextFatigueDamage(int nextFatigueDamage)
    {
      // Only stored. Player.nextFatigue returns it only while mana is full.
      player.nextFatigue = nextFatigueDamage;
    }
    
    public void SetMana(int newManaValue)
    {
      player.SetManaValue(newManaValue);
    }

    public int GetMana()
    {
      return player.GetMana();
    }
  }
}
