// Stand-in for Unity's Camera (engine not available here): nothing is drawn. A camera here is orthographic, as the
// game's NGUI cameras are: screen and world points convert through its transform, orthographic size and pixel rect.
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		[SerializeField] Rect m_NormalizedViewPortRect = new Rect(0f, 0f, 1f, 1f);
		[SerializeField] float m_OrthographicSize = 5f;
		[SerializeField] RenderTexture m_TargetTexture;
		[SerializeField] int m_CullingMask = -1;

		/// <summary>The part of the target it draws to, from 0 to 1.</summary>
		public Rect rect { get { return m_NormalizedViewPortRect; } set { m_NormalizedViewPortRect = value; } }

		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }

		/// <summary>The layers it draws, one bit a layer: all by default.</summary>
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }

		/// <summary>Null means the screen.</summary>
		public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }

		/// <summary>The rect in pixels of the target: the viewport rect, kept inside 0..1, times the target's size.</summary>
		public Rect pixelRect
		{
			get
			{
				float w = m_TargetTexture ? m_TargetTexture.width : Screen.width;
				float h = m_TargetTexture ? m_TargetTexture.height : Screen.height;
				float x0 = Mathf.Clamp01(m_NormalizedViewPortRect.xMin), y0 = Mathf.Clamp01(m_NormalizedViewPortRect.yMin);
				float x1 = Mathf.Clamp01(m_NormalizedViewPortRect.xMax), y1 = Mathf.Clamp01(m_NormalizedViewPortRect.yMax);
				return new Rect(x0 * w, y0 * h, (x1 - x0) * w, (y1 - y0) * h);
			}
		}

		/// <summary>Draws nothing: there is no renderer.</summary>
		public void Render() { }

		/// <summary>A screen point (pixels, z the distance in front of the camera) in world space.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect pr = pixelRect;
			float halfH = m_OrthographicSize, halfW = m_OrthographicSize * Aspect(pr);
			var local = new Vector3(
				((position.x - pr.x) / pr.width * 2f - 1f) * halfW,
				((position.y - pr.y) / pr.height * 2f - 1f) * halfH,
				position.z);
			return transform.position + transform.rotation * local;
		}

		/// <summary>A world point in screen space: pixels, z the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Rect pr = pixelRect;
			float halfH = m_OrthographicSize, halfW = m_OrthographicSize * Aspect(pr);
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(
				pr.x + (local.x / halfW + 1f) * 0.5f * pr.width,
				pr.y + (local.y / halfH + 1f) * 0.5f * pr.height,
				local.z);
		}

		/// <summary>
		/// Unity exposes this as the public, settable aspect property; here it is private and
		/// always follows the pixel rect.
		/// </summary>
		static float Aspect(Rect pr) { return pr.height > 0f ? pr.width / pr.height : 1f; }
	}
}
