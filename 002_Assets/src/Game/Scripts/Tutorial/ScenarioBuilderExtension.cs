/*
 * Adds a TweenArrow step to ScenarioBuilder. When the scenario runs the step, it queues an action
 * on the view's behaviour that moves the named arrow along the waypoints through
 * Match3FieldPathHilite.TweenByWayPoints. The arrow transform is looked up through a Func when the
 * tween runs, not when the scenario is built. The waypoint array is held by reference, not copied.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using M3.Animations;
using M3.Components;
using Tutorial.Base;
using UnityEngine;

namespace Tutorial
{
    public static class ScenarioBuilderExtension
    {
        private static void CreateTween(Scenario scenario, Func<Transform> whatToTween, ICollection<Vector3> wayPoints, Ease startEase, Ease endEase, float overallDuration)
        {
            scenario.AppendAction(scenario.view.behaviour, () => Match3FieldPathHilite.TweenByWayPoints(whatToTween, wayPoints, startEase, endEase, overallDuration));
        }

        public static ScenarioBuilder TweenArrow(
            this ScenarioBuilder builder,
            string arrowName,
            Vector3[] wayPoints,
            Ease startEase,
            Ease endEase,
            float overallDuration)
        {
            if (wayPoints.Length < 0)
                throw new ArgumentException("Value should have two or more elements", nameof(wayPoints));

            // The closure captures arrowName and the array, so later changes to the array reach
            // the tween.
            builder.AppendStep(scenario => CreateTween(scenario, () => scenario.view.GetArrowTransform(arrowName), wayPoints, startEase, endEase, overallDuration));
            return builder;
        }
    }
}
