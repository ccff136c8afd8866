/*
 * Ends the screen crossfade after a delay: Start waits Wait seconds, then fades out over FadeOut
 * seconds.
 */
using UnityEngine;
using System.Collections;

namespace Components
{
	public class EndCrossfade : MonoBehaviour
	{
		public float Wait = 0.5f;
		public float FadeOut = 0.3f;

		IEnumerator Start()
		{
			yield return new WaitForSeconds(Wait);
			CrossfadeEffect.EndEffect(FadeOut);
		}
	}
}
