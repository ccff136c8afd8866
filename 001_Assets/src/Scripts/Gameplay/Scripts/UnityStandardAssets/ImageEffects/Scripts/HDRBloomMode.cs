/*
 * Auto, On or Off setting for HDR bloom.
 */
using System;

namespace UnityStandardAssets.ImageEffects
{
	[Serializable]
	public enum HDRBloomMode
	{
		Auto,
		On,
		Off,
	}
}
