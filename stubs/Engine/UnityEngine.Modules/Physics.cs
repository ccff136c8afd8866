// Stand-in for Unity's Collider and BoxCollider (engine not available here): no physics; they keep their box and
// enabled state, and bounds is the box placed by the transform.
namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		/// <summary>The world-space box around the collider; empty while it is disabled or its object inactive, as in Unity.</summary>
		public Bounds bounds
		{
			get { return m_Enabled && gameObject.activeInHierarchy ? Renderer.Transformed(LocalBounds(), transform) : new Bounds(Vector3.zero, Vector3.zero); }
		}

		internal virtual Bounds LocalBounds() { return new Bounds(Vector3.zero, Vector3.zero); }
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] Vector3 m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		internal override Bounds LocalBounds() { return new Bounds(m_Center, m_Size); }
	}
}
