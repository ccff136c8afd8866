/*
 * Fills named placeholders in a text template from a dictionary or from an object's properties.
 * The constructor scans the template once with a small state machine and builds Substitution
 * records holding name, position, length and an optional format or plural list, sorted by
 * descending start. ToString edits a copy of the template, cutting out each placeholder and
 * inserting the formatted value. Placeholders take the forms {name}, {name:format},
 * {@name:one,few,many} to choose a word form by count, and {~name} to drop the placeholder. Names
 * missing from the parameters leave their placeholder as written.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;

[DebuggerDisplay("{_template}")]
public class StringTemplate
{
	/// <summary>
	/// Scanner states: plain text, inside a placeholder name, after ':' in a format, and after ':'
	/// in a plural list.
	/// </summary>
	private enum FSMState
	{
		String,
		Key,
		Format,
		Plural,
	}
	
	[DebuggerDisplay("{Start} {Template}")]
	private class Substitution
	{
		/// <summary>
		/// Name is the lookup key. Template is the text between the braces and serves as the
		/// fallback value. Start and Length cover the braces in the original string.
		/// </summary>
		public readonly string Name;
		public readonly string Template;
		public readonly int Start;
		public readonly int Length;
		public readonly string Format;
		public readonly string[] Plural;
		/// <summary>
		/// Set by {~name}; the placeholder is removed and nothing is put in its place.
		/// </summary>
		public bool EmptyString;
		
		public Substitution(string name, string template, int start, int length, string format = null, string[] plural = null)
		{
			Name = name;
			Template = template;
			Start = start;
			Length = length;
			Format = format;
			Plural = plural;
		}
		
		/// <summary>
		/// Returns an index into three forms: 0 for 1, 21, 31…; 1 for 2–4, 22–24…; 2 for 0, 5–20,
		/// 25…. For example, 112 gives 112%100=12, which is in 11..19, so 2; 23 gives 23, then 3,
		/// so 1.
		/// </summary>
		private static long RussianPlural(long l)
		{
			if ( l < 0 )
				l = -l;
			l %= 100;
			if (l >= 11 && l <= 19)
				return 2;
			l %= 10;
			if (l >=1 && l <=4)
				switch ((int)(l-1))
				{
					case 0:
						return 0;
					case 1:
					case 2:
					case 3:
						return 1;
				}
			return 2;
		}
		
		/// <summary>
		/// Index 0 only for 1 or -1, else 1.
		/// </summary>
		private static long EnglishPlural(long l)
		{
			if ( l < 0 )
				l = -l;
			return l == 1 ? 0 : 1;
		}
		
		/// <summary>
		/// The number of forms picks the rule: three use RussianPlural, two use EnglishPlural, and
		/// any other nonzero count always gives the first form. A null or empty list returns null
		/// so the caller falls back to Template.
		/// </summary>
		public string SelectPlural(long l)
		{
			if (Plural == null || Plural.Length == 0)
				return null;
			if (Plural.Length == 3)
				return Plural[RussianPlural(l)];
			if (Plural.Length == 2)
				return Plural[EnglishPlural(l)];
			return Plural[0];
		}
		
		/// <summary>
		/// Convertible values go through ToInt64, so 3.7 counts as 4 and a non-numeric string
		/// throws FormatException. Other objects count as 1.
		/// </summary>
		public string SelectPlural(object value, IFormatProvider provider)
		{
			if (value is IConvertible)
				return SelectPlural(((IConvertible)value).ToInt64(provider));
			if (value is string)
				return SelectPlural(long.Parse(value.ToString()), provider);
			return SelectPlural(1);
		}
	}
	
	private const char NameFormatIndicator = '@';
	private const char EmptyFormatIndicator = '~';
	private const char FormatSeparator = ':';
	
	private readonly Substitution[] _substitutions;
	private readonly string _template;
	
	public StringTemplate(string template)
	{
		if (template == null)
			throw new ArgumentNullException(template);
		_template = template;
		_substitutions = Parse(template);
	}
	
	public int CountTemplates
	{
		get
		{
			return _substitutions != null ? _substitutions.Length : 0;
		}
	}
	
	/// <summary>
	/// Returns null when the template has no '{', which ToString and IsValid treat as nothing to
	/// substitute.
	/// </summary>
	private Substitution[] Parse(string template)
	{
		if (template.Contains("{") == false)
			return null;
		var key = new StringBuilder();
		var format = new StringBuilder();
		var tpl = new StringBuilder();
		var plural = new StringBuilder();
		var items = new List<Substitution>();
		var state = FSMState.String;
		var len = template.Length;
		var pos = 0;
		var isNameFormat = false;
		var isEmptyString = false;
		for (var i=0; i!=len; ++i)
		{
			var c = template[i];
			switch (state)
			{
				case FSMState.String:
					if (c == '{')
					{
						state = FSMState.Key;
						pos = i;
					}
					break;
				case FSMState.Key:
					if (c == '}')
					{
						state = FSMState.String;
						// Start is the '{' index and Length spans both braces, e.g. "Hi {x}!"
						// gives Start 3 and Length 3.
						var s = new Substitution(key.ToString(), tpl.ToString(), pos, i - pos + 1, format.Length == 0 ? null : format.ToString());
						s.EmptyString = isEmptyString;
						items.Add(s);
						key.Length = 0;
						tpl.Length = 0;
						format.Length = 0;
						plural.Length = 0;
						isNameFormat = false;
						isEmptyString = false;
					}
					else
					{
						tpl.Append(c);
						// '@' and '~' act as markers only directly after '{' and are kept out of
						// the key; anywhere else they are ordinary name characters.
						if (c == NameFormatIndicator && i == pos + 1)
						{
							isNameFormat = true;
						}
						else
						if (c == EmptyFormatIndicator && i == pos + 1)
						{
							isEmptyString = true;
						}
						else
						if (c == FormatSeparator)
						{
							// With '@', the text after ':' is a plural list, e.g.
							// "{@n:apple,apples}" gives key "n" and forms "apple" and "apples";
							// otherwise it is a format such as "F2".
							state = isNameFormat ? FSMState.Plural : FSMState.Format;
							isNameFormat = false;
						} else
						{
							key.Append(c);
							if (c == '{')
								state = FSMState.String;
						}
					}
					break;
				case FSMState.Plural:
					if (c == '}')
					{
						state = FSMState.String;
						var s = new Substitution(key.ToString(), tpl.ToString(), pos, i - pos + 1, null, ParsePlural(plural.ToString()));
						s.EmptyString = isEmptyString;
						items.Add(s);
						key.Length = 0;
						tpl.Length = 0;
						format.Length = 0;
						plural.Length = 0;
						isNameFormat = false;
						isEmptyString = false;
					}
					else
					{
						tpl.Append(c);
						plural.Append(c);
					}
					break;
				case FSMState.Format:
					if (c == '}')
					{
						state = FSMState.String;
						var s = new Substitution(key.ToString(), tpl.ToString(), pos, i - pos + 1, format.Length == 0 ? null : format.ToString());
						s.EmptyString = isEmptyString;
						items.Add(s);
						key.Length = 0;
						tpl.Length = 0;
						format.Length = 0;
						isNameFormat = false;
						isEmptyString = false;
					}
					else
					{
						format.Append(c);
						tpl.Append(c);
					}
					break;
			}
		}
		
		// Ending inside a placeholder, e.g. "Hi {name", throws with the '{' position and a short
		// excerpt around it.
		if (state != FSMState.String)
		{
			var strat = Math.Max(pos - 5, 0);
			strat = Math.Max(0, template.LastIndexOfAny(new[] {' ', ',', '{', '}'}, strat)); 
			var end = Math.Min(pos + 10, template.Length);
			var dis = template.Substring(strat, end - strat);
			throw new ArgumentException("Token '}' expected from the " + pos + " position near '" + dis + "'.", "template");
		}
		
		// Descending Start lets ToString edit from the end backwards so earlier offsets stay
		// valid: in "{a} and {b}", b at 8 is replaced before a at 0.
		items.Sort(Comparer);
		return items.ToArray();
	}
	
	/// <summary>
	/// Trims each form, so "one, few, many" gives "one", "few", "many".
	/// </summary>
	private string[] ParsePlural(string p)
	{
		var parts = p.Split(new[] { ',' });
		if (parts.Length == 0)
			return null;
		for (var i=0; i!=parts.Length; ++i)
			parts[i] = parts[i].Trim();
		return parts;
	}
	
	private static readonly Comparison<Substitution> Comparer = Compare;

	private static int Compare(Substitution a, Substitution b)
	{
		return b.Start - a.Start;
	}
	
	/// <summary>
	/// True when there are no placeholders; otherwise every name must be a key in parameters, and a
	/// null dictionary fails.
	/// </summary>
	public bool IsValid(IDictionary<string, object> parameters = null)
	{
		if (_substitutions == null)
			return true;
		if (parameters == null)
			return false;
		for (var i=0; i!=_substitutions.Length; ++i)
			if (parameters.ContainsKey(_substitutions[i].Name) == false)
				return false;
		return true;
	}
	
	public override string ToString()
	{
		return _template;
	}
	
	/// <summary>
	/// Compares template text, so a StringTemplate equals a plain string with the same characters.
	/// </summary>
	public override bool Equals(object obj)
	{
		var st = obj as StringTemplate;
		if (st != null)
			return _template.Equals(st._template);
		if (obj is string)
			return _template.Equals(obj);
		return base.Equals(obj);
	}
	
	public override int GetHashCode()
	{
		return _template.GetHashCode();
	}
	
	/// <summary>
	/// A format applies only to IFormattable values; other IConvertible values use the provider
	/// alone. Null returns null so the caller inserts the placeholder's inner text.
	/// </summary>
	private static string MakeString(object value, string format, IFormatProvider formatProvider)
	{
		if (value == null)
			return null;
		var formattable = value as IFormattable;
		var convertible = value as IConvertible;
		if (formattable != null && format != null)
			return formattable.ToString(format, formatProvider);
		if (convertible != null)
			return convertible.ToString(formatProvider);
		return value.ToString();
	}
	
	[DebuggerStepThrough]
	public static implicit operator StringTemplate(string value)
	{
		if (string.IsNullOrEmpty(value))
			return null;
		return new StringTemplate(value);
	}
	
	/// <summary>
	/// Reads every public instance property, so an anonymous object like new { count = 3 } supplies
	/// the key "count".
	/// </summary>
	public string ToString(object parameters)
	{
		var props = new Dictionary<string, object>();
		var pars = parameters.GetType().GetProperties();
		for (int i=0; i<pars.Length; ++i)
		{
			PropertyInfo pi = pars[i];
			props[pi.Name] = pi.GetValue(parameters, null);
		}
		return ToString(props);
	}
	
	public string ToString(IDictionary<string, object> parameters)
	{
		return ToString(parameters, null);
	}
	
	public string ToString(IDictionary<string, object> parameters, IFormatProvider formatProvider)
	{
		if (_substitutions == null)
			return _template;
		var sb = new StringBuilder(_template);
		for (var i=0; i != _substitutions.Length; ++i)
		{
			var s = _substitutions[i];
			object value;
			// A name that is not supplied leaves its placeholder unchanged.
			if (parameters.TryGetValue(s.Name, out value) == false)
				continue;
			sb.Remove(s.Start, s.Length);
			if (s.EmptyString == false)
			{
				if (s.Plural == null)
					sb.Insert(s.Start, MakeString(value, s.Format, formatProvider) ?? s.Template);
				else
					sb.Insert(s.Start, s.SelectPlural(value, formatProvider) ?? s.Template);
			}
		}
		return sb.ToString();
	}
}
