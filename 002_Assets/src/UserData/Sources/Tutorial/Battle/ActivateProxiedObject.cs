/*
 * Tutorial step that finds a named tutorial object, takes its BattleObjectProxy component and sets
 * the active state of the proxied GameObject, not of the found object itself. It finishes in one
 * coroutine pass.
 */
using System.Collections;
using Tutorial.Base;


namespace Tutorial.Battle
{
	/// <summary>
	/// Активизирует лишь Proxied объект
	/// </summary>
	public class ActivateProxiedObject : TutorialStep
	{
		private readonly bool _activate;
		private readonly string _proxiedObject;

		public ActivateProxiedObject(string proxiedObject, bool activate)
		{
			_proxiedObject = proxiedObject;
			_activate = activate;
		}

		protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext)
		{
			var target = executionContext.GetTutorialObject(_proxiedObject);
			var proxy = target.GetComponent<BattleObjectProxy>();
			if (proxy == null)
				yield break;

			if (proxy.Proxied != null)
				proxy.Proxied.SetActive(_activate);
		}
	}
}
