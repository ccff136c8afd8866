/*
 * Turns the Effect object on for GlowDuration seconds each time StartEffect is called. Nothing
 * starts while this object is inactive in the hierarchy. OnEnable hides any glow left visible from
 * before.
 */
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;

namespace UI.Battle
{
	public class PlayerManaEffect : MonoBehaviour
	{
		public GameObject Effect;
		public float GlowDuration;
		
		public void StartEffect()
		{
			if(gameObject.activeInHierarchy)
				StartCoroutine(EffectRoutine());
		}

		[UsedImplicitly]
		private void OnEnable()
		{
			if(Effect)
				Effect.SetActive(false);
		}
		
		private IEnumerator EffectRoutine()
		{
			// Turning it off first makes a call during a running glow re-enable the object instead
			// of leaving it untouched.
			Effect.SetActive(false);

			Effect.SetActive(true);
			
			yield return new WaitForSeconds(GlowDuration);

			Effect.SetActive(false);	
		}
	}
}
