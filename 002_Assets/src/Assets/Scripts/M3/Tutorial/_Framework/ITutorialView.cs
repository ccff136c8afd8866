/*
 * Visual tools for tutorials. It covers a click blocker and blackout toggle, named arrows and
 * hints, animation triggers, and highlighting of tutorial objects. Arrows and hints are addressed
 * by string name, and each has Allocate and Free calls around its Show and Hide calls.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Tutorial.Base
{
    public interface ITutorialView
    {
        void ActivateClickBlocker();
        void DeactivateClickBlocker();
        void ActivateBlackout();
        void DeactivateBlackout();

        /// <summary>
        /// The template is optional and defaults to null.
        /// </summary>
        void AllocateArrow(string arrowName, string arrowTemplate = null);
        void ShowArrow(string arrowName);
        void SetArrowRotation(string arrowName, float angle);
        /// <summary>
        /// This overload places the arrow at a transform with an angle. The distance from the
        /// centre defaults to 0.
        /// </summary>
        void ShowArrow(string arrowName, Transform pointerPosition, float angle, float distanceFromCenter = 0f);
        void HideArrow(string arrowName);
        void FreeArrow(string arrowName);

        void AllocateHint(string hintName, string hintTemplate = null);
        /// <summary>
        /// Sets the text and shows the hint in one call. The parameters dictionary is optional and
        /// defaults to null.
        /// </summary>
        void SetHintTextAndShow(string hintName, string hintText, IDictionary<string, object> parameters = null);
        void SetHintPosition(string hintName, Transform hintPosition);
        void ShowHint(string hintName);
        void HideHint(string hintName);
        void FreeHint(string hintName);

        void SetAnimationTrigger(string triggerName);
        void ResetAnimationTrigger(string triggerName);

        void StartHighlight(TutorialObject objectToHighlight);
        void StopHighlight(TutorialObject objectToStopHighlight);
        void StopAllHighlights();

        Transform GetArrowTransform(string arrowName);
        /// <summary>
        /// Gives callers a MonoBehaviour, for example to host coroutines.
        /// </summary>
        MonoBehaviour behaviour { get; }
    }
}
