// Stand-in for Unity Standard Assets' BlurOptimized image effect (not available here): a camera component holding its
// blur settings; nothing is rendered, so nothing is blurred.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BlurOptimized : MonoBehaviour
	{
		public int downsample = 1;
		public float blurSize = 3.0f;
		public int blurIterations = 2;
		public Shader blurShader;
	}
}
