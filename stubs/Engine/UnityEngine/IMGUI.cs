// Stand-in for Unity's immediate-mode GUI (engine not available here): GUI, GUILayout, GUISkin, GUIStyle, GUIStyleState,
// GUILayoutOption, Event, Font and their enums. There is no screen and no input: nothing is drawn, a button is never
// pressed and a scroll view never moves. GUILayout checks that its groups are balanced within a frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft = 0,
		MiddleCenter = 4
	}

	public enum FontStyle
	{
		Normal = 0,
		Bold = 1
	}

	public enum EventType
	{
		KeyDown = 4,
		Layout = 8
	}

	public sealed class Font : Object
	{
		internal int size;

		/// <summary>A font of that name and size; no font file is read.</summary>
		public static Font CreateDynamicFontFromOSFont(string fontname, int size)
		{
			return new Font { name = fontname, size = size };
		}
	}

	/// <summary>The current GUI event: always a Layout event, as nothing is pressed, unless a test sets its type and key.</summary>
	public sealed class Event
	{
		static readonly Event s_current = new Event();

		internal Event() { }

		public static Event current { get { return s_current; } }
		public EventType type { get; set; } = EventType.Layout;
		public KeyCode keyCode { get; set; }
	}

	[Serializable]
	public sealed class GUIStyleState
	{
		[SerializeField] Texture2D m_Background;
		[SerializeField] Color m_TextColor = Color.black;

		public Texture2D background { get { return m_Background; } set { m_Background = value; } }
		public Color textColor { get { return m_TextColor; } set { m_TextColor = value; } }

		internal GUIStyleState Copy() { return new GUIStyleState { m_Background = m_Background, m_TextColor = m_TextColor }; }
	}

	[Serializable]
	public sealed class GUIStyle
	{
		[SerializeField] GUIStyleState m_Normal = new GUIStyleState();
		[SerializeField] int m_FontSize;
		[SerializeField] FontStyle m_FontStyle;
		[SerializeField] TextAnchor m_Alignment;
		[SerializeField] float m_FixedWidth;

		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			m_Normal = other.m_Normal.Copy();
			m_FontSize = other.m_FontSize;
			m_FontStyle = other.m_FontStyle;
			m_Alignment = other.m_Alignment;
			m_FixedWidth = other.m_FixedWidth;
		}

		public GUIStyleState normal { get { return m_Normal; } set { m_Normal = value; } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
		public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }
		public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
		public float fixedWidth { get { return m_FixedWidth; } set { m_FixedWidth = value; } }
	}

	/// <summary>
	/// The default skin of GUI.skin, or an asset: a JSON file under Resources with the fields as Unity writes them
	/// (m_Font, m_button, m_verticalScrollbar, ...; a style's m_Normal, m_FontSize, m_FontStyle, m_Alignment, m_FixedWidth).
	/// </summary>
	public sealed class GUISkin : ScriptableObject
	{
		[SerializeField] Font m_Font;
		[SerializeField] GUIStyle m_button = new GUIStyle();
		[SerializeField] GUIStyle m_verticalScrollbar = new GUIStyle();
		[SerializeField] GUIStyle m_verticalScrollbarThumb = new GUIStyle();
		[SerializeField] GUIStyle m_verticalSlider = new GUIStyle();
		[SerializeField] GUIStyle m_verticalSliderThumb = new GUIStyle();

		public Font font { get { return m_Font; } set { m_Font = value; } }
		public GUIStyle button { get { return m_button; } set { m_button = value; } }
		public GUIStyle verticalScrollbar { get { return m_verticalScrollbar; } set { m_verticalScrollbar = value; } }
		public GUIStyle verticalScrollbarThumb { get { return m_verticalScrollbarThumb; } set { m_verticalScrollbarThumb = value; } }
		public GUIStyle verticalSlider { get { return m_verticalSlider; } set { m_verticalSlider = value; } }
		public GUIStyle verticalSliderThumb { get { return m_verticalSliderThumb; } set { m_verticalSliderThumb = value; } }
	}

	public sealed class GUILayoutOption
	{
		internal enum Kind
		{
			MinWidth,
			MinHeight
		}

		internal readonly Kind kind;
		internal readonly float value;

		internal GUILayoutOption(Kind kind, float value)
		{
			this.kind = kind;
			this.value = value;
		}
	}

	public static class GUI
	{
		static GUISkin s_skin;
		static GUISkin s_defaultSkin;

		/// <summary>The skin in use; null or a destroyed skin means the default one.</summary>
		public static GUISkin skin
		{
			get
			{
				if (s_skin) return s_skin;
				if (!s_defaultSkin)
				{
					s_defaultSkin = ScriptableObject.CreateInstance<GUISkin>();
					s_defaultSkin.name = "GameSkin";
				}
				return s_defaultSkin;
			}
			set { s_skin = value; }
		}

		public static Color backgroundColor { get; set; } = Color.white;

		/// <summary>Draws nothing.</summary>
		public static void Box(Rect position, string text) { }
	}

	public static class GUILayout
	{
		static readonly Stack<string> s_groups = new Stack<string>();
		static int s_frame = -1;

		public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(GUILayoutOption.Kind.MinWidth, minWidth); }
		public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption(GUILayoutOption.Kind.MinHeight, minHeight); }

		public static void BeginArea(Rect screenRect) { Begin("Area"); }
		public static void EndArea() { End("Area"); }
		public static void BeginHorizontal(params GUILayoutOption[] options) { Begin("Horizontal"); }
		public static void EndHorizontal() { End("Horizontal"); }

		/// <summary>Nothing scrolls: the position comes back as it was given.</summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			Begin("ScrollView");
			return scrollPosition;
		}

		public static void EndScrollView() { End("ScrollView"); }

		public static void Label(string text, params GUILayoutOption[] options) { CheckFrame(); }

		/// <summary>Never pressed: there is no input.</summary>
		public static bool Button(string text, params GUILayoutOption[] options)
		{
			CheckFrame();
			return false;
		}

		/// <summary>Never pressed: there is no input.</summary>
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			CheckFrame();
			return false;
		}

		static void Begin(string group)
		{
			CheckFrame();
			s_groups.Push(group);
		}

		static void End(string group)
		{
			CheckFrame();
			if (s_groups.Count == 0 || s_groups.Peek() != group)
			{
				Debug.LogError("GUILayout: End" + group + " without a matching Begin" + group + ".");
				return;
			}
			s_groups.Pop();
		}

		/// <summary>A frame's layout starts empty; groups left open by the previous frame are an error.</summary>
		static void CheckFrame()
		{
			if (s_frame == Time.frameCount) return;
			s_frame = Time.frameCount;
			if (s_groups.Count > 0)
			{
				Debug.LogError("GUI Error: You are pushing more GUIClips than you are popping. Make sure they are balanced.");
				s_groups.Clear();
			}
		}
	}
}
