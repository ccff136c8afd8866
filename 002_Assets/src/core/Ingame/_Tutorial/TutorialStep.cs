/*
 * Base class for custom scenario steps. OnStep queues the subclass coroutine on the view's
 * MonoBehaviour and creates it only when the scenario runs the action.
 */
using System.Collections;
using JetBrains.Annotations;
using M3.Animations;
using Tutorial.Base;

namespace Tutorial
{
	public abstract class TutorialStep : ITutorialStep
	{
		protected abstract IEnumerator PlayCorotine([NotNull] ITutorialExecutionContext executionContext);

		public void OnStep(Scenario scenario)
		{
			scenario.AppendAction(scenario.view.behaviour, delegate { return PlayCorotine(scenario.context); });
		}

	}
}
