/*
 * Animates a tutorial arrow along a match-3 path. Each path point is mapped to its field element's
 * world position. The arrow is shown, tweened through those positions and hidden, and then the
 * callback fires. The step's own coroutine ends at once.
 */
using System;
using System.Collections;
using System.Linq;
using DG.Tweening;
using M3;
using M3.Components;
using Tutorial.Base;
using UnityEngine;

namespace Tutorial.Battle
{
    public class ShowM3Path : StepWithMatch3
    {
        public IEnumerator RunHint(PointsPath path, Transform arrow, Action callback)
        {
            // Points with no element on the field are dropped, so the arrow skips them.
            var wayPoints = path
                .AllPoints()
                .Select(point => match3Driver.Field.GetElement(point))
                .Where(e => e != null)
                .Select(e => e.transform.position)
                .ToArray();
            
            arrow.gameObject.SetActive(true);
            // Duration grows with the path at 0.3 seconds per waypoint, so 5 waypoints take 1.5
            // seconds.
            yield return Match3FieldPathHilite.TweenByWayPoints(() => arrow, wayPoints, Ease.Linear, Ease.Linear, wayPoints.Length * 0.3f);
            arrow.gameObject.SetActive(false);

            callback.Fire();
        }

        protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext)
        {
            yield break;
        }
    }
}
