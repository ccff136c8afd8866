// Stand-in for NGUI's UIInput (NGUI not available here): an input field's value, validated per character and cut to
// the character limit as NGUI does; a change runs onChange (with UIInput.current set) and shows on its label (the
// default text, in the default colour, while empty and not selected). It can be selected (the OnSelect message, or
// isSelected through UICamera.selectedObject) and keeps the cursor position; no keyboard ever types into it.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum Validation
	{
		None,
		Integer,
		Float,
		Alphanumeric,
		Username,
		Name,
		Filename
	}

	public delegate char OnValidate(string text, int charIndex, char addedChar);

	/// <summary>The input whose onChange is running, null otherwise.</summary>
	public static UIInput current;

	/// <summary>The selected input, or null.</summary>
	public static UIInput selection;

	/// <summary>The label that shows the value (or the default text).</summary>
	public UILabel label;

	public Validation validation = Validation.None;

	/// <summary>The most characters the value may have; 0 is no limit.</summary>
	public int characterLimit;

	public Color activeTextColor = Color.white;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public OnValidate onValidate;

	[SerializeField] [HideInInspector] protected string mValue;

	[System.NonSerialized] protected string mDefaultText = "";
	[System.NonSerialized] protected Color mDefaultColor = Color.white;
	[System.NonSerialized] protected bool mDoInit = true;
	[System.NonSerialized] protected int mSelectionStart;
	[System.NonSerialized] protected int mSelectionEnd;
	[System.NonSerialized] bool mStarted;

	/// <summary>The text shown while the value is empty (the label's text when the input starts).</summary>
	public string defaultText
	{
		get
		{
			if (mDoInit) Init();
			return mDefaultText;
		}
		set
		{
			if (mDoInit) Init();
			mDefaultText = value;
			UpdateLabel();
		}
	}

	public string value
	{
		get
		{
			if (mDoInit) Init();
			return mValue ?? "";
		}
		set { Set(value); }
	}

	/// <summary>Sets the value after validating it; a change runs onChange when <paramref name="notify"/>.</summary>
	public void Set(string value, bool notify = true)
	{
		if (mDoInit) Init();
		if (value == this.value) return;

		value = Validate(value);
		if (mValue != value)
		{
			mValue = value;
			if (isSelected)
			{
				mSelectionStart = string.IsNullOrEmpty(value) ? 0 : value.Length;
				mSelectionEnd = mSelectionStart;
			}
			UpdateLabel();
			if (notify) ExecuteOnChange();
		}
	}

	public bool isSelected
	{
		get { return selection == this; }
		set
		{
			if (!value)
			{
				if (isSelected) UICamera.selectedObject = null;
			}
			else
			{
				UICamera.selectedObject = gameObject;
			}
		}
	}

	/// <summary>Where the cursor is: kept while selected, the end of the value otherwise.</summary>
	public int cursorPosition
	{
		get { return isSelected ? mSelectionEnd : value.Length; }
		set
		{
			if (isSelected)
			{
				mSelectionEnd = value;
				UpdateLabel();
			}
		}
	}

	/// <summary>The text with every character validated (onValidate first, else the validation type) and cut to the limit.</summary>
	public string Validate(string val)
	{
		if (string.IsNullOrEmpty(val)) return "";
		var sb = new StringBuilder(val.Length);
		for (int i = 0; i < val.Length; ++i)
		{
			char c = val[i];
			if (onValidate != null) c = onValidate(sb.ToString(), sb.Length, c);
			else if (validation != Validation.None) c = Validate(sb.ToString(), sb.Length, c);
			if (c != 0) sb.Append(c);
		}
		if (characterLimit > 0 && sb.Length > characterLimit) return sb.ToString(0, characterLimit);
		return sb.ToString();
	}

	/// <summary>The character as the validation type lets it in at <paramref name="pos"/>, or 0 when it may not go in.</summary>
	protected char Validate(string text, int pos, char ch)
	{
		if (validation == Validation.None || !enabled) return ch;

		if (validation == Validation.Integer)
		{
			if (ch >= '0' && ch <= '9') return ch;
			if (ch == '-' && pos == 0 && !text.Contains("-")) return ch;
		}
		else if (validation == Validation.Float)
		{
			if (ch >= '0' && ch <= '9') return ch;
			if (ch == '-' && pos == 0 && !text.Contains("-")) return ch;
			if (ch == '.' && !text.Contains(".")) return ch;
		}
		else if (validation == Validation.Alphanumeric)
		{
			if (ch >= 'A' && ch <= 'Z') return ch;
			if (ch >= 'a' && ch <= 'z') return ch;
			if (ch >= '0' && ch <= '9') return ch;
		}
		else if (validation == Validation.Username)
		{
			if (ch >= 'A' && ch <= 'Z') return (char)(ch - 'A' + 'a');
			if (ch >= 'a' && ch <= 'z') return ch;
			if (ch >= '0' && ch <= '9') return ch;
		}
		else if (validation == Validation.Filename)
		{
			if (ch == ':' || ch == '/' || ch == '\\' || ch == '<' || ch == '>' || ch == '|' || ch == '^' || ch == '*' || ch == ';'
				|| ch == '"' || ch == '`' || ch == '\t' || ch == '\n') return (char)0;
			return ch;
		}
		else if (validation == Validation.Name)
		{
			char lastChar = text.Length > 0 ? text[Mathf.Clamp(pos, 0, text.Length - 1)] : ' ';
			char nextChar = text.Length > 0 ? text[Mathf.Clamp(pos + 1, 0, text.Length - 1)] : '\n';

			if (ch >= 'a' && ch <= 'z')
			{
				if (lastChar == ' ') return (char)(ch - 'a' + 'A');
				return ch;
			}
			if (ch >= 'A' && ch <= 'Z')
			{
				if (lastChar != ' ' && lastChar != '\'') return (char)(ch - 'A' + 'a');
				return ch;
			}
			if (ch == '\'')
			{
				if (lastChar != ' ' && lastChar != '\'' && nextChar != '\'' && !text.Contains("'")) return ch;
			}
			else if (ch == ' ')
			{
				if (lastChar != ' ' && lastChar != '\'' && nextChar != ' ' && nextChar != '\'') return ch;
			}
		}
		return (char)0;
	}

	void Start()
	{
		if (mStarted) return;
		value = (mValue ?? "").Replace("\\n", "\n");
		mStarted = true;
	}

	/// <summary>Takes the label's text and colour as the default text and colour (once there is a label).</summary>
	protected void Init()
	{
		if (mDoInit && label != null)
		{
			mDoInit = false;
			mDefaultText = label.text;
			mDefaultColor = label.color;
			UpdateLabel();
		}
	}

	/// <summary>The selection message: selecting selects the whole value (the cursor at its end); deselecting shows the value (or the default text).</summary>
	protected virtual void OnSelect(bool isSelected)
	{
		if (isSelected)
		{
			if (mDoInit) Init();
			selection = this;
			mSelectionStart = 0;
			mSelectionEnd = value.Length;
			UpdateLabel();
		}
		else
		{
			if (mDoInit) Init();
			if (selection == this) selection = null;
			UpdateLabel();
		}
	}

	protected void ExecuteOnChange()
	{
		if (current == null && EventDelegate.IsValid(onChange))
		{
			current = this;
			EventDelegate.Execute(onChange);
			current = null;
		}
	}

	/// <summary>Shows the value on the label: the default text in the default colour while empty and not selected.</summary>
	public void UpdateLabel()
	{
		if (label == null) return;
		if (mDoInit) Init();

		bool selected = isSelected;
		string fullText = value;
		bool isEmpty = string.IsNullOrEmpty(fullText);
		label.color = isEmpty && !selected ? mDefaultColor : activeTextColor;

		string processed;
		if (isEmpty) processed = selected ? "" : mDefaultText;
		else processed = fullText;
		label.text = processed;
	}
}
