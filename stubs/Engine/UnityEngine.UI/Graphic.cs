// Stand-in for uGUI's Graphic and Text (engine not available here): nothing is drawn; they keep the text, colour and font size.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public class Text : Graphic
	{
		[SerializeField] string m_Text = "";
		[SerializeField] int m_FontSize = 14;

		/// <summary>Null is kept as the empty string, as in Unity.</summary>
		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }

		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
	}
}
