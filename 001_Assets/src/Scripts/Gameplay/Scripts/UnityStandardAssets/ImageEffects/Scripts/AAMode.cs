/*
 * Serializable choices of antialiasing algorithm for the image effect.
 */
using System;

namespace UnityStandardAssets.ImageEffects
{
	[Serializable]
	public enum AAMode
	{
		FXAA2,
		FXAA3Console,
		FXAA1PresetA,
		FXAA1PresetB,
		NFAA,
		SSAA,
		DLAA,
	}
}
