/*
 * Tutorial step that clears every highlight on the execution context's view and finishes in the
 * same frame.
 */
using System.Collections;
using Tutorial.Base;

namespace Tutorial.Battle
{
    public class StopAllHighlights : TutorialStep
    {
        protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext)
        {
            executionContext.view.StopAllHighlights();
            yield break;
        }
    }
}
