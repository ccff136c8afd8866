/*
 * Basic or Complex settings mode for the image effect; Basic is 0.
 */
using System;

namespace UnityStandardAssets.ImageEffects
{
	[Serializable]
	public enum TweakMode34
	{
		Basic,
		Complex,
	}
}
