/*
 * Bloom blend choices: Screen is 0 and Add is 1.
 */
using System;

namespace UnityStandardAssets.ImageEffects
{
	[Serializable]
	public enum BloomScreenBlendMode
	{
		Screen = 0,
		Add = 1,
	}
}
