// Stand-in for uGUI's InputField (engine not available here): no keyboard, so text changes only when set in code;
// a set text is filtered by the content type and, when it changes, sent to onValueChanged.
using System.Text;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		/// <summary>
		/// Unity has more content types; these two keep Unity's values.
		/// </summary>
		public enum ContentType
		{
			Standard = 0,
			IntegerNumber = 2
		}

		[SerializeField] string m_Text = "";
		[SerializeField] ContentType m_ContentType = ContentType.Standard;
		readonly UnityEvent<string> _onValueChanged = new UnityEvent<string>();

		public ContentType contentType { get { return m_ContentType; } set { m_ContentType = value; } }
		public UnityEvent<string> onValueChanged { get { return _onValueChanged; } }

		public string text
		{
			get { return m_Text; }
			set
			{
				string filtered = Filter(value ?? "");
				if (filtered == m_Text) return;
				m_Text = filtered;
				_onValueChanged.Invoke(m_Text);
			}
		}

		/// <summary>An integer field keeps the digits and a leading minus sign, as typing them would.</summary>
		string Filter(string value)
		{
			if (m_ContentType != ContentType.IntegerNumber) return value;
			var sb = new StringBuilder(value.Length);
			foreach (char c in value)
				if (c >= '0' && c <= '9' || c == '-' && sb.Length == 0) sb.Append(c);
			return sb.ToString();
		}
	}
}
