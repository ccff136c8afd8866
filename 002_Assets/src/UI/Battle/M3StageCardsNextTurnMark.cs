/*
 * Marks the small board cards whose units will act on the next turn, given the gems collected so
 * far. InitializeCards resets marks on both sides, keeping them only on occupied cards whose unit
 * has Match3Ignore. UseCurrentPlayer or UseOpponentPlayer picks which side OnResult checks, and
 * until one is called OnResult does nothing. OnResult only turns marks on.
 */
using System.Collections.Generic;
using System.Linq;
using UI.Battle.VisualModel;
using UnityEngine;

namespace UI.Battle
{
  public class M3StageCardsNextTurnMark : MonoBehaviour
  {
    public SmallCardsStateDriver SmallCards;
    
    protected PlayerView _currentPlayerView;

    private static void DisableTurnMarkIfNeeded(IEnumerable<UIBoardItem> cards)
    {
      foreach (var card in cards)
      {
        // Empty cards are skipped, so their marks are left unchanged.
        if (!card.isOccupied)
        {
          continue;
        }

        bool hasMatch3IgnoreEffect = card.IsUnitHasEffect(Model.EffectTypes.Match3Ignore);

        if (hasMatch3IgnoreEffect)
        {
          card.ActivateNextTurnMark();
        }
        else
        {
          card.DeactivateNextTurnMark();
        }
      }
    }
    
    public void InitializeCards()
    {
      DisableTurnMarkIfNeeded(SmallCards.enemyPlayer.cards);
      DisableTurnMarkIfNeeded(SmallCards.ourPlayer.cards);
    }

    public void UseCurrentPlayer()
    {
      _currentPlayerView = SmallCards.ourPlayer;
    }

    public void UseOpponentPlayer()
    {
      _currentPlayerView = SmallCards.enemyPlayer;
    }

    /// <summary>
    /// A unit acts when it is not stunned and every color demand is met by a collected count at
    /// least as large.
    /// </summary>
    private static bool IsUnitMakesTurn(Model.IUnit unit, ICollection<Model.UnitColorDemand> collectedColors)
    {
      if (unit.effects.Any(e => e.type == Model.EffectTypes.Stun))
      {
        return false;
      }

      Model.UnitColorDemand[] neededColors = unit.prototypeUnit.colorDemands;

      // With this effect, demands whose count is 255 are dropped before the check below.
      if (unit.effects.Any(e => e.type == Model.EffectTypes.Match3MoreOthersIgnore))
      {
        neededColors = neededColors.Where(c => c.count != 255).ToArray();
      }

      // Any demand left with count 255 makes the unit never qualify.
      if (neededColors.Any(c => c.count == 255))
      {
        return false;
      }

      foreach (var neededColor in neededColors)
      {
        var existingColorCount = collectedColors.FirstOrDefault(x => x.color == neededColor.color);

        // A missing color counts as zero collected. Needing red 3 with red 2 collected returns
        // false.
        if (existingColorCount == null || existingColorCount.count < neededColor.count)
        {
          return false;
        }
      }
      
      return true;
    }
    
    private static bool IsNeedActivateTurnMark(UIBoardItem item, ICollection<Model.UnitColorDemand> collectedColors)
    {
      if (!item.isOccupied)
      {
        return false;
      }
      
      // The card must allow the mark, and the unit check runs through CheckUnit.
      return item.canActivateNextTurnMark && item.CheckUnit(unit => IsUnitMakesTurn(unit, collectedColors));
    }
    
    public void OnResult(ICollection<Model.UnitColorDemand> collectedColors)
    {
      if (_currentPlayerView == null)
      {
        return;
      }
      var cardsToComplete = _currentPlayerView.cards.Where(x => IsNeedActivateTurnMark(x, collectedColors));
      // Marks are only activated here. Cards that stop qualifying keep their mark until
      // InitializeCards runs again.
      cardsToComplete.ForEach(x => { x.ActivateNextTurnMark(); });
    }
  }
}
