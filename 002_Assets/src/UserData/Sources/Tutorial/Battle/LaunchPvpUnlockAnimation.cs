/*
 * Tutorial step that restarts the animators of two fixed tutorial objects, the PVP tab grid and
 * the thumb panel. If either object lacks an ActivateAnimatorController, neither one is restarted.
 */
using System.Collections;
using NorleTia.Components;
using Tutorial.Base;


namespace Tutorial.Battle
{
	public class LaunchPvpUnlockAnimation : TutorialStep
	{
		public LaunchPvpUnlockAnimation()
		{
		}

		protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext)
		{
			var tutorialGridObject = executionContext.GetTutorialObject("pvpTabAnimatorGrid");
			var tutorialThumbObject = executionContext.GetTutorialObject("pvpTabAnimatorThumbPanel");

			var gridController = tutorialGridObject.GetComponent<ActivateAnimatorController>();
			var thumbController = tutorialThumbObject.GetComponent<ActivateAnimatorController>();

			// Both components are checked before either animator is restarted, so the two
			// animations start together or not at all.
			if (gridController == null)
				yield break;
			if (thumbController == null)
				yield break;

			gridController.AnimatorReactve();
			thumbController.AnimatorReactve();

			yield break;
		}
	}
}
