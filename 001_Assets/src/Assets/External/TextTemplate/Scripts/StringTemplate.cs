/*
 * Parses a template string once, when the object is built, into substitution records, then fills
 * them from a parameter dictionary each time ToString is called. Parse walks the text one
 * character at a time through the states String, Key, Format and Plural. For each closed brace it
 * records the placeholder's start, its length, its key, an optional format and optional plural
 * forms, and it throws ArgumentException when a brace is still open at the end. The records are
 * sorted by descending start, so ToString can replace them right to left in one StringBuilder
 * without shifting the offsets of records not yet handled. Plural placeholders choose a form by
 * number through the nested Substitution class.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;

namespace NorleTia.Text
{
	/// <summary>
	/// Represents string template. Supports string formatting, plural and empty templates.
	/// <remarks>
	///	Syntaxis:
	/// {key}
	/// {key:format}
	/// {@key:plural1,plural2}
	/// {@key:plural1,plural2,plural3}
	/// {~key}
	/// {@key}
	/// </remarks>
	/// </summary>
	[DebuggerDisplay("{_template}")]
	public class StringTemplate
	{
		#region Constants
		/// <summary>
		/// Number of characters to show after problematic place in error message.
		/// </summary>
		private const int VisibleContext = 10;

		/// <summary>
		/// Length of substring to check for separators. Used to create better error message.
		/// </summary>
		private const int LastSeparatorContext = 5;
		#endregion

		#region Fields
		/// <summary>
		/// Sorted by descending Start, or null when the template has no '{'; CountTemplates,
		/// IsValid and ToString all treat null as having no placeholders.
		/// </summary>
		private readonly Substitution[] _substitutions;
		private readonly string _template;
		#endregion

		#region Constructor
		public StringTemplate(string template) {
			if (template == null)
				throw new ArgumentNullException("template");

			_template = template;
			// Parsing happens here, so a malformed template throws at construction rather than at
			// formatting time.
			_substitutions = Parse(template);
		}
		#endregion

		#region Properties
		public int CountTemplates {
			get {
				return _substitutions != null ? _substitutions.Length : 0;
			}
		}
		#endregion

		private Substitution[] Parse(string template) {
			// A template without '{' skips the state machine and yields null rather than an empty
			// array.
			if (!template.Contains("{")) {
				return null;
			}

			var name = new StringBuilder();
			var formattedName = new StringBuilder();
			var format = new StringBuilder();
			var plural = new StringBuilder();
			var tokens = new List<Substitution>();
			var state = FSMState.String;
			var patternLength = template.Length;
			// Position of the '{' of the token being read; both the Substitution offset and the
			// error message are based on it.
			var startIndex = 0;
			// Set by '@' directly after '{'; it makes the next ':' enter Plural instead of Format.
			var isEmptyTemplate = false;
			// Set by '~' directly after '{'; copied into EmptyString, so ToString deletes the
			// placeholder and inserts nothing.
			var keepEmptyString = false;

			for (var i = 0; i != patternLength; i = checked(i + 1)) {
				var c = template[i];

				switch (state) {
					// Parse string before '{'
					case FSMState.String: {
							if (c == '{') {
								state = FSMState.Key;
								startIndex = i;
							}

							break;
						}
					// Parse key
					case FSMState.Key: {
							// Just make substitution string now
							if (c == '}') {
								state = FSMState.String;
								// Length covers both braces: in "Hi {n}!" the '{' is at 3 and the
								// '}' at 5, so the length is 5 - 3 + 1 = 3. An empty format
								// becomes null, so MakeString uses the value's default formatting.
								tokens.Add(new Substitution(name.ToString(), formattedName.ToString(), startIndex, checked(i - startIndex + 1), format: format.Length == 0 ? null : format.ToString()) {
									EmptyString = keepEmptyString
								});
								name.Length = 0;
								formattedName.Length = 0;
								format.Length = 0;
								plural.Length = 0;
								isEmptyTemplate = false;
								keepEmptyString = false;
							}
							else {
								// formattedName keeps every character between the braces, markers
								// and ':' included. It is inserted as the fallback when the value
								// yields null, so a null value leaves the inner text without its
								// braces.
								formattedName.Append(c);

								// '@' and '~' act as markers only in the first position after '{';
								// anywhere else they fall through and become part of the name.
								if (c == '@' && i == checked(startIndex + 1)) {
									isEmptyTemplate = true;
								}
								else if(c == '~' && i == checked(startIndex + 1)) {
									keepEmptyString = true;
								}
								else if (c == ':') {
									// The ':' after an '@' marker starts the plural forms;
									// otherwise it starts a format string. "{@key}" with no ':'
									// ends as a plain key.
									state = isEmptyTemplate ? FSMState.Plural : FSMState.Format;
									isEmptyTemplate = false;
								}
								else {
									name.Append(c);

									if (c == '{') {
										state = FSMState.String;
									}
								}
							}

							break;
						}
					// Parse plural format
					case FSMState.Plural: {
							if (c == '}') {
								state = FSMState.String;
								// Everything after ':' is split on commas into plural forms, and
								// Format stays null for this token.
								tokens.Add(new Substitution(name.ToString(), formattedName.ToString(), startIndex, checked(i - startIndex + 1), plural: ParsePlural(plural.ToString())) {
									EmptyString = keepEmptyString
								});
								name.Length = 0;
								formattedName.Length = 0;
								format.Length = 0;
								plural.Length = 0;
								isEmptyTemplate = false;
								keepEmptyString = false;
							}
							else {
								formattedName.Append(c);
								plural.Append(c);
							}

							break;
						}
					case FSMState.Format:
					default: {
							if (c == '}') {
								state = FSMState.String;
								tokens.Add(new Substitution(name.ToString(), formattedName.ToString(), startIndex, checked(i - startIndex + 1), format: format.Length == 0 ? null : format.ToString()) {
									EmptyString = keepEmptyString
								});
								name.Length = 0;
								formattedName.Length = 0;
								format.Length = 0;
								isEmptyTemplate = false;
								keepEmptyString = false;
							}
							else {
								// The format text is later passed unchanged to
								// IFormattable.ToString; for example, "{price:0.00}" gives the
								// format "0.00".
								format.Append(c);
								formattedName.Append(c);
							}

							break;
						}
				}
			}

			// If reached end of string with non-plain token
			if (state.Equals(FSMState.Key) || state.Equals(FSMState.Format) || state.Equals(FSMState.Plural)) {
				// The excerpt starts at the last space, comma or brace found at or before five
				// characters ahead of the open '{', or at 0 if there is none. For "Hello {name",
				// start is 6, the search begins at 1, nothing is found, so the excerpt starts at
				// 0.
				var errorContextStart = Math.Max(checked(startIndex - LastSeparatorContext), 0);
				errorContextStart = Math.Max(0, template.LastIndexOfAny(new[] {
					' ',
					',',
					'{',
					'}'
				}, errorContextStart));
				// The excerpt ends ten characters past the '{' or at the end of the text; in the
				// example above min(16, 11) = 11, so the whole "Hello {name" is shown.
				var errorContextLength = Math.Min(checked(startIndex + VisibleContext), template.Length);
				errorContextLength = checked(errorContextLength - errorContextStart);
				throw new ArgumentException("Token '}' expected from the " + startIndex + " position near '" + template.Substring(errorContextStart, errorContextLength) + "'.", "template");
			}

			// Return tokens in reverse order, so the process code will only cut off unprocessed part if required
			tokens.Sort(Comparer);
			return tokens.ToArray();
		}

		/// <summary>
		/// Parses plural selectors.
		/// </summary>
		private string[] ParsePlural(string p) {
			// Forms are trimmed, so "one, few , many" gives three forms and selects the three-form
			// rule.
			var tokens = p.Split(',');

			if (tokens.Length == 0)
				return null;

			for (var i = 0; i != tokens.Length; i = checked(i + 1))
				tokens[i] = tokens[i].Trim();

			return tokens;
		}

		private static int Compare(Substitution a, Substitution b) {
			// The reversed subtraction puts the larger Start first: for starts 3 and 10 it returns
			// 10 - 3 = 7, which orders the 3 after the 10.
			return checked(b.Start - a.Start);
		}

		/// <summary>
		/// Only key presence is checked, not the values. A null dictionary fails as soon as the
		/// template has at least one placeholder.
		/// </summary>
		public bool IsValid(IDictionary<string, object> parameters = null) {
			if (_substitutions == null)
				return true;

			if (parameters == null)
				return false;

			for (var i = 0; i != _substitutions.Length; i = checked(i + 1)) {
				if (!parameters.ContainsKey(_substitutions[i].Name))
					return false;
			}

			return true;
		}

		public override string ToString() {
			return _template;
		}

		/// <summary>
		/// Equality and the hash use only the template text, and a plain string with the same text
		/// also compares equal.
		/// </summary>
		public override bool Equals(object obj) {
			if (obj is StringTemplate)
				return _template.Equals(((StringTemplate)obj)._template);
			if (obj is string)
				return _template.Equals(obj);

			return base.Equals(obj);
		}

		public override int GetHashCode() {
			return _template.GetHashCode();
		}

		/// <summary>
		/// The format is applied only to IFormattable values when one was given. Other IConvertible
		/// values use the provider with their default format, and everything else uses ToString.
		/// Null yields null, which makes the caller insert the placeholder's inner text.
		/// </summary>
		private static string MakeString(object value, string format, IFormatProvider formatProvider) {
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

		/// <summary>Converts any value to string template (from string).</summary>
		/// <param name="value">String template.</param>
		/// <returns>New string template.</returns>
		[DebuggerStepThrough]
		public static implicit operator StringTemplate(string value) {
			// Null or empty text converts to a null reference, not to a template, so callers must
			// check the result.
			if (string.IsNullOrEmpty(value))
				return null;

			return new StringTemplate(value);
		}

		/// <summary>
		/// Public instance properties become the parameter names; for example, new { n = 5 }
		/// supplies "n". Fields are not read.
		/// </summary>
		public string ToString(object parameters) {
			var p = new Dictionary<string, object>();

			foreach (var property in parameters.GetType().GetProperties())
				p[property.Name] = property.GetValue(parameters, null);

			return ToString(p);
		}

		public string ToString(IDictionary<string, object> parameters) {
			return ToString(parameters, null);
		}

		/// <summary>
		/// Tokens are handled in descending start order, so removing and inserting at one token's
		/// Start never moves tokens still to come. Keys absent from parameters are skipped, and
		/// their placeholders stay in the output as written.
		/// </summary>
		public string ToString(IDictionary<string, object> parameters, IFormatProvider formatProvider) {
			if (_substitutions == null)
				return _template;

			var sb = new StringBuilder(_template);

			for (var i = 0; i != _substitutions.Length; i = checked(i + 1)) {
				var t = _substitutions[i];
				object v;

				if (!parameters.TryGetValue(t.Name, out v))
					continue;

				sb.Remove(t.Start, t.Length);
				// With the '~' marker the placeholder is only removed; otherwise plural tokens
				// pick a form by number and the others format the value.
				if (!t.EmptyString) {
					if(t.Plural == null)
						sb.Insert(t.Start, MakeString(v, t.Format, formatProvider) ?? t.Template);
					else
						sb.Insert(t.Start, t.SelectPlural(v, formatProvider) ?? t.Template);
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// Cached comparer used for sort.
		/// </summary>
		private static readonly Comparison<Substitution> Comparer = Compare;

		[DebuggerDisplay("{Start} {Template}")]
		private class Substitution
		{
			public readonly string Name;
			/// <summary>
			/// Inner text between the braces, without the braces; used as the fallback output.
			/// </summary>
			public readonly string Template;
			/// <summary>
			/// Start and Length span the whole placeholder, braces included, in the original
			/// template's offsets.
			/// </summary>
			public readonly int Start;
			public readonly int Length;
			public readonly string Format;
			public readonly string[] Plural;
			/// <summary>
			/// Not a constructor argument; the parser sets it afterwards from the '~' marker.
			/// </summary>
			public bool EmptyString;

			public Substitution(string name, string template, int start, int length, string format = null, string[] plural = null) {
				Name = name;
				Template = template;
				Start = start;
				Length = length;
				Format = format;
				Plural = plural;
			}

			/// <summary>
			/// Returns a form index of 0, 1 or 2. Values whose last two digits are 11–19 give 2, a
			/// last digit of 1 gives 0, 2–4 give 1, and anything else gives 2. For example, 21
			/// gives 0, 23 gives 1, 25 gives 2 and 112 gives 2. Negative numbers are treated like
			/// their absolute value.
			/// </summary>
			private static long RussianPlural(long l) {
				if (l < 0L) l = checked(-l);
				l %= 100L;
				if (l >= 11L && l <= 19L) return 2L;
				l %= 10L;
				if (l >= 1L && l <= 4L)
					switch ((int)(l - 1L)) {
						case 0: return 0L;
						case 1: case 2: case 3: return 1L;
					}
				return 2L;
			}

			/// <summary>
			/// 1 and -1 give form 0; every other value, 0 included, gives form 1.
			/// </summary>
			private static long EnglishPlural(long l) {
				if (l < 0L) l = checked(-l);
				return l == 1L ? 0 : 1;
			}

			/// <summary>
			/// The number of forms picks the rule: three forms use the 0/1/2 rule, two use the
			/// one-versus-rest rule, and any other count returns the first form.
			/// </summary>
			public string SelectPlural(long l) {
				if (Plural == null || Plural.Length == 0)
					return null;

				if (Plural.Length == 3)
					return Plural[RussianPlural(l)];

				if (Plural.Length == 2)
					return Plural[EnglishPlural(l)];

				return Plural[0];
			}

			/// <summary>
			/// IConvertible values are converted with ToInt64 using the provider; values that are
			/// not IConvertible get the form chosen for 1.
			/// </summary>
			public string SelectPlural(object value, IFormatProvider provider) {
				var convertible = value as IConvertible;

				if (convertible != null)
					return SelectPlural(convertible.ToInt64(provider));

				if (value is string) 
					return SelectPlural(long.Parse(value.ToString()), provider);

				return SelectPlural(1);
			}
		}

		/// <summary>
		/// Finite-state machine internal states.
		/// </summary>
		private enum FSMState
		{
			/// <summary>
			/// Template string processing.
			/// </summary>
			String,
			/// <summary>
			/// Key processing.
			/// </summary>
			Key,
			/// <summary>
			/// Format processing
			/// </summary>
			Format,
			/// <summary>
			/// Plural format processing
			/// </summary>
			Plural
		}
	}
}
