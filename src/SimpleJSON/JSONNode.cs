using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	/// <summary>
	/// Base of every JSON value. Numbers are read and written in the invariant culture, so 35.5
	/// is always "35.5". Reading a missing key gives a placeholder that attaches itself under that
	/// key once it is used as an object or written into.
	/// </summary>
	public abstract class JSONNode
	{
		/// <summary>
		/// Walks an object's members in insertion order, or an array's items with empty keys. Any
		/// other node has no children, so it yields nothing.
		/// </summary>
		public struct Enumerator
		{
			private readonly JSONContainerType? type;
			private List<KeyValuePair<string, JSONNode>>.Enumerator members;
			private List<JSONNode>.Enumerator items;

			internal Enumerator(List<KeyValuePair<string, JSONNode>> objectMembers)
			{
				type = JSONContainerType.Object;
				members = objectMembers.GetEnumerator();
				items = default;
			}

			internal Enumerator(List<JSONNode> arrayItems)
			{
				type = JSONContainerType.Array;
				members = default;
				items = arrayItems.GetEnumerator();
			}

			public KeyValuePair<string, JSONNode> Current
			{
				get
				{
					if (type == JSONContainerType.Object)
					{
						return members.Current;
					}
					return new KeyValuePair<string, JSONNode>(string.Empty, type == JSONContainerType.Array ? items.Current : null);
				}
			}

			public bool MoveNext()
			{
				if (type == JSONContainerType.Object)
				{
					return members.MoveNext();
				}
				if (type == JSONContainerType.Array)
				{
					return items.MoveNext();
				}
				return false;
			}
		}

		/// <summary>
		/// Only objects (and a placeholder for a missing key) have members; other nodes read null
		/// and ignore writes.
		/// </summary>
		public virtual JSONNode this[string aKey]
		{
			get { return null; }
			set { }
		}

		/// <summary>
		/// The node as an object, or null when it is another kind of value.
		/// </summary>
		public virtual JSONObject AsObject
		{
			get { return this as JSONObject; }
		}

		public virtual Enumerator GetEnumerator()
		{
			return default;
		}

		/// <summary>
		/// The text of a value, used by the string conversion. Null for null and missing nodes.
		/// </summary>
		public virtual string Value
		{
			get { return string.Empty; }
		}

		internal virtual double AsDouble
		{
			get
			{
				double result;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0.0;
			}
		}

		internal virtual bool AsBool
		{
			get
			{
				bool result;
				if (bool.TryParse(Value, out result))
				{
					return result;
				}
				return AsDouble != 0.0;
			}
		}

		/// <summary>
		/// Compact JSON with no added whitespace.
		/// </summary>
		public override string ToString()
		{
			StringBuilder text = new StringBuilder();
			WriteTo(text, 0, 0, JSONTextMode.Compact);
			return text.ToString();
		}

		/// <summary>
		/// JSON over several lines, each nesting level indented by aIndent more spaces, with
		/// "key" : value members.
		/// </summary>
		public virtual string ToString(int aIndent)
		{
			StringBuilder text = new StringBuilder();
			WriteTo(text, 0, aIndent, JSONTextMode.Indent);
			return text.ToString();
		}

		internal abstract void WriteTo(StringBuilder aText, int aIndent, int aIndentInc, JSONTextMode aMode);

		internal static void WriteString(StringBuilder aText, string aValue)
		{
			aText.Append('"');
			foreach (char c in aValue)
			{
				switch (c)
				{
					case '"': aText.Append("\\\""); break;
					case '\\': aText.Append("\\\\"); break;
					case '\n': aText.Append("\\n"); break;
					case '\r': aText.Append("\\r"); break;
					case '\t': aText.Append("\\t"); break;
					case '\b': aText.Append("\\b"); break;
					case '\f': aText.Append("\\f"); break;
					default:
						if (c < ' ')
						{
							aText.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
						}
						else
						{
							aText.Append(c);
						}
						break;
				}
			}
			aText.Append('"');
		}

		//--------------------------------------------------
		// Conversions
		//--------------------------------------------------
		public static implicit operator JSONNode(string s)
		{
			return s == null ? (JSONNode)new JSONNull() : new JSONString(s);
		}

		public static implicit operator string(JSONNode d)
		{
			return d == null ? null : d.Value;
		}

		public static implicit operator JSONNode(bool b)
		{
			return new JSONBool(b);
		}

		public static implicit operator bool(JSONNode d)
		{
			return d != null && d.AsBool;
		}

		public static implicit operator JSONNode(int n)
		{
			return new JSONNumber(n);
		}

		public static implicit operator int(JSONNode d)
		{
			return d == null ? 0 : (int)d.AsDouble;
		}

		/// <summary>
		/// Keeps the float's shortest text, so 0.3f is written as 0.3 and reads back as 0.3f.
		/// </summary>
		public static implicit operator JSONNode(float n)
		{
			return new JSONNumber(double.Parse(n.ToString("R", CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture));
		}

		public static implicit operator float(JSONNode d)
		{
			return d == null ? 0f : (float)d.AsDouble;
		}

		//--------------------------------------------------
		// Reading
		//--------------------------------------------------
		/// <summary>
		/// Reads one JSON value (object, array, string, number, true, false or null) surrounded by
		/// optional whitespace. Anything else throws a FormatException naming the position.
		/// </summary>
		public static JSONNode Parse(string aJSON)
		{
			if (aJSON == null)
			{
				throw new ArgumentNullException(nameof(aJSON));
			}
			int pos = 0;
			JSONNode result = ParseValue(aJSON, ref pos);
			SkipWhitespace(aJSON, ref pos);
			if (pos < aJSON.Length)
			{
				throw Fail(aJSON, pos, "unexpected text after the value");
			}
			return result;
		}

		private static Exception Fail(string aJSON, int pos, string problem)
		{
			return new FormatException("JSON parse error at " + pos + " of " + aJSON.Length + ": " + problem);
		}

		private static void SkipWhitespace(string aJSON, ref int pos)
		{
			while (pos < aJSON.Length && (aJSON[pos] == ' ' || aJSON[pos] == '\t' || aJSON[pos] == '\n' || aJSON[pos] == '\r'))
			{
				pos++;
			}
		}

		private static void Expect(string aJSON, ref int pos, char c)
		{
			SkipWhitespace(aJSON, ref pos);
			if (pos >= aJSON.Length || aJSON[pos] != c)
			{
				throw Fail(aJSON, pos, "expected '" + c + "'");
			}
			pos++;
		}

		private static JSONNode ParseValue(string aJSON, ref int pos)
		{
			SkipWhitespace(aJSON, ref pos);
			if (pos >= aJSON.Length)
			{
				throw Fail(aJSON, pos, "expected a value");
			}
			char c = aJSON[pos];
			if (c == '{')
			{
				return ParseContainer(aJSON, ref pos, JSONContainerType.Object);
			}
			if (c == '[')
			{
				return ParseContainer(aJSON, ref pos, JSONContainerType.Array);
			}
			if (c == '"')
			{
				return new JSONString(ParseString(aJSON, ref pos));
			}
			if (ReadWord(aJSON, ref pos, "true"))
			{
				return new JSONBool(true);
			}
			if (ReadWord(aJSON, ref pos, "false"))
			{
				return new JSONBool(false);
			}
			if (ReadWord(aJSON, ref pos, "null"))
			{
				return new JSONNull();
			}

			int start = pos;
			while (pos < aJSON.Length && "+-0123456789.eE".IndexOf(aJSON[pos]) >= 0)
			{
				pos++;
			}
			double number;
			if (pos == start || !double.TryParse(aJSON.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
			{
				throw Fail(aJSON, start, "expected a value");
			}
			return new JSONNumber(number);
		}

		private static bool ReadWord(string aJSON, ref int pos, string word)
		{
			if (string.CompareOrdinal(aJSON, pos, word, 0, word.Length) != 0)
			{
				return false;
			}
			pos += word.Length;
			return true;
		}

		/// <summary>
		/// Objects and arrays share the comma-separated layout; an object's items are
		/// "key" : value pairs.
		/// </summary>
		private static JSONNode ParseContainer(string aJSON, ref int pos, JSONContainerType type)
		{
			char close = type == JSONContainerType.Object ? '}' : ']';
			JSONObject obj = type == JSONContainerType.Object ? new JSONObject() : null;
			JSONArray array = type == JSONContainerType.Array ? new JSONArray() : null;
			pos++;
			SkipWhitespace(aJSON, ref pos);
			if (pos < aJSON.Length && aJSON[pos] == close)
			{
				pos++;
				return (JSONNode)obj ?? array;
			}
			while (true)
			{
				if (obj != null)
				{
					SkipWhitespace(aJSON, ref pos);
					if (pos >= aJSON.Length || aJSON[pos] != '"')
					{
						throw Fail(aJSON, pos, "expected a quoted key");
					}
					string key = ParseString(aJSON, ref pos);
					Expect(aJSON, ref pos, ':');
					obj[key] = ParseValue(aJSON, ref pos);
				}
				else
				{
					array.Add(ParseValue(aJSON, ref pos));
				}

				SkipWhitespace(aJSON, ref pos);
				if (pos < aJSON.Length && aJSON[pos] == ',')
				{
					pos++;
					continue;
				}
				Expect(aJSON, ref pos, close);
				return (JSONNode)obj ?? array;
			}
		}

		/// <summary>
		/// Reads a quoted string starting at its opening quote, undoing the escapes, \uXXXX
		/// included.
		/// </summary>
		private static string ParseString(string aJSON, ref int pos)
		{
			StringBuilder text = new StringBuilder();
			pos++;
			while (pos < aJSON.Length)
			{
				char c = aJSON[pos++];
				if (c == '"')
				{
					return text.ToString();
				}
				if (c != '\\')
				{
					text.Append(c);
					continue;
				}
				if (pos >= aJSON.Length)
				{
					break;
				}
				char escaped = aJSON[pos++];
				switch (escaped)
				{
					case 'n': text.Append('\n'); break;
					case 'r': text.Append('\r'); break;
					case 't': text.Append('\t'); break;
					case 'b': text.Append('\b'); break;
					case 'f': text.Append('\f'); break;
					case 'u':
						int code;
						if (pos + 4 > aJSON.Length || !int.TryParse(aJSON.Substring(pos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
						{
							throw Fail(aJSON, pos, "bad \\u escape");
						}
						text.Append((char)code);
						pos += 4;
						break;
					default: text.Append(escaped); break;
				}
			}
			throw Fail(aJSON, pos, "unterminated string");
		}
	}
}
