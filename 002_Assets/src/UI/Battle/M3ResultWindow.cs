/*
 * Shows the gems collected over a run of match-3 turns and passes them into the hero ability
 * display. CreateAnimationStagesHandler returns a handler that the turn animation drives.
 * BeginAnimation opens the window and clears the running totals. Each ProcessingGameTurn adds that
 * turn's match counts per color and redraws the balls. EndAnimation queues a pause, the balls
 * flying into the ability visual, another pause and the close. Because UpdateBalls stores the
 * handler's list itself, lastColors and the ball data share the totals the handler keeps changing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using JetBrains.Annotations;
using M3;
using M3.Animations;
using M3.Components;
using Model;
using UI.Battle.HeroAbility;
using UI.Components;
using UnityEngine;
using ExtensionOfICompositeOfAnimation = M3.Animations.ExtensionOfICompositeOfAnimations;


namespace UI.Battle
{
  public class M3ResultWindow : FieldAnimationsStages, IShowGemsResult
  {
    public ColorDemandsView balls;
    public HeroAbilityVisual heroAbilityInResultWindow;
    public M3StageCardsNextTurnMark CardsTurnMarkHandler;

    public Animator animator;

    public int gemsDepth = 0;
    
    public float animateBallDuration = 0.3F;
    public float animateBallDelay = 0.1F;
    
    public ICollection<UnitColorDemand> lastColors { get; private set; }
    
    public void Show()
    {
      animator.SetBool("hintOpen", true);
      // Unlocks ability updates for this run. AnimateBallsCoroutine locks them again once every
      // ball has been counted.
      heroAbilityInResultWindow.isUpdatelocked = false;
      // Resets the shown balls to an empty set before any turn adds colors.
      UpdateBalls(new UnitColorDemand[0]);
      
      if (CardsTurnMarkHandler != null)
      {
        CardsTurnMarkHandler.InitializeCards();
      }
    }

    public void UpdateBalls(ICollection<UnitColorDemand> colorDemands)
    { 
      Set(colorDemands);

      if (CardsTurnMarkHandler != null)
      {
        CardsTurnMarkHandler.OnResult(colorDemands);
      }
    }
		
    private void ShowBallsFlyOutAnimation()
    {
      StartCoroutine(AnimateBallsCoroutine());
    }
		
    private IEnumerator AnimateBallsCoroutine()
    {
      Vector3 targetPos = heroAbilityInResultWindow.transform.position;
      
      var ballTransforms = balls.GetTransforms();

      // Bounded by both the ball transforms and the data, so a mismatch in counts stops at the
      // shorter one.
      for (var i = 0; i < ballTransforms.Count && i < balls.colorDemandsData.Count; i++)
      {
        ballTransforms[i].DOMove(targetPos, animateBallDuration);
        ballTransforms[i].DOScale(Vector3.zero, animateBallDuration);

        // Each ball starts its tween and is counted into the ability after the delay. With three
        // colors and a delay of 0.1, the increments land at about 0.1, 0.2 and 0.3 seconds.
        yield return new WaitForSeconds(animateBallDelay);

        heroAbilityInResultWindow.IncrementValue(balls.colorDemandsData[i].count);
      }

      heroAbilityInResultWindow.isUpdatelocked = true;
    }

    public void Hide()
    {
      // Takes the negation of the ability's opponent flag, then closes the hint.
      animator.SetBool("itWasOpponentMove", !heroAbilityInResultWindow.isOpponentAbility);
      animator.SetBool("hintOpen", false);
    }
		
    private void Set(ICollection<UnitColorDemand> colorDemands)
    {
      lastColors = colorDemands;
      balls.Setup(colorDemands, gemsDepth);
    }
    
    public override ITurnsAnimationStages CreateAnimationStagesHandler()
    {
      return new TurnsAnimationStages(this);
    }

    private class TurnsAnimationStages : ITurnsAnimationStages
    {
      private readonly M3ResultWindow _resultPresenter;

      private readonly List<UnitColorDemand> _colors = new List<UnitColorDemand>();

      public TurnsAnimationStages([NotNull] M3ResultWindow resultPresenter)
      {
        if (resultPresenter == null)
        {
          throw new ArgumentNullException("resultPresenter");
        }

        _resultPresenter = resultPresenter;
      }

      #region Implementation of ITurnAnimationStages

      public void BeginAnimation()
      {
        _resultPresenter.Show();

        // Cleared after Show, which has already shown an empty ball set, so totals from the
        // previous run do not carry over.
        _colors.Clear();
			}

      public void ProcessingGameTurn(GameTurn turn)
      {
        UpdateColors(turn);

        _resultPresenter.UpdateBalls(_colors);
      }

      public void ProcessedGameTurn(GameTurn turn)
      {
      }

      public void EndAnimation(ICompositeOfAnimations contextOfAnimations)
      {
        // Queues in order: a 1 second wait, the fly-out, another 1 second wait, then Hide.
        contextOfAnimations.AppendWaitForSeconds(1f);
        contextOfAnimations.AppendAction(() => _resultPresenter.ShowBallsFlyOutAnimation());
        contextOfAnimations.AppendWaitForSeconds(1f);
        contextOfAnimations.AppendAction(() => _resultPresenter.Hide());
      }

      #endregion

      #region Implementation

      private void UpdateColors(GameTurn turn)
      {
        foreach (var matchSummary in turn.matches.GetMatchSummaries())
        {
          UnitColorDemand colorInfo = GetColorInfo(matchSummary.Color);

          // GetColorInfo returns the stored entry, so the count is updated in place. Red matches
          // of 3 and then 4 leave one red entry of 7.
          colorInfo.count += matchSummary.Count;
        }
      }

      private UnitColorDemand GetColorInfo(Colors color)
      {
        // Each color gets one entry. A new one is appended with only its color set, and its count
        // starts from the default.
        UnitColorDemand demand = _colors.FirstOrDefault(x => x.color == color);
        if (demand != null)
        {
          return demand;
        }

        demand = new UnitColorDemand
        {
          color = color
        };
        _colors.Add(demand);

        return demand;
      }

      #endregion
    }
  }
}
