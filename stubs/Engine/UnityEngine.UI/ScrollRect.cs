// Stand-in for uGUI's ScrollRect (engine not available here): nothing scrolls; it keeps the content it shows.
// The content is a plain Transform: this engine has no RectTransform.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		[SerializeField] Transform m_Content;

		public Transform content { get { return m_Content; } set { m_Content = value; } }
	}
}
