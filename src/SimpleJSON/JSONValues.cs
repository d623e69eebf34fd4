using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	/// <summary>
	/// A text value; quotes, backslashes, line breaks and control characters are escaped when
	/// written.
	/// </summary>
	public class JSONString : JSONNode
	{
		private readonly string data;

		public JSONString(string aData)
		{
			data = aData;
		}

		public override string Value
		{
			get { return data; }
		}

		internal override void WriteTo(StringBuilder aText, int aIndent, int aIndentInc, JSONTextMode aMode)
		{
			WriteString(aText, data);
		}
	}

	/// <summary>
	/// A number held as a double and written in its shortest invariant form, e.g. 5 or 0.3. NaN
	/// and infinities are not JSON numbers, so they are written as strings and still read back.
	/// </summary>
	public class JSONNumber : JSONNode
	{
		private readonly double data;

		public JSONNumber(double aData)
		{
			data = aData;
		}

		public override string Value
		{
			get { return data.ToString("R", CultureInfo.InvariantCulture); }
		}

		internal override double AsDouble
		{
			get { return data; }
		}

		internal override bool AsBool
		{
			get { return data != 0.0; }
		}

		internal override void WriteTo(StringBuilder aText, int aIndent, int aIndentInc, JSONTextMode aMode)
		{
			if (double.IsNaN(data) || double.IsInfinity(data))
			{
				WriteString(aText, Value);
			}
			else
			{
				aText.Append(Value);
			}
		}
	}

	/// <summary>
	/// true or false; as a number it is 1 or 0.
	/// </summary>
	public class JSONBool : JSONNode
	{
		private readonly bool data;

		public JSONBool(bool aData)
		{
			data = aData;
		}

		public override string Value
		{
			get { return data ? "true" : "false"; }
		}

		internal override double AsDouble
		{
			get { return data ? 1.0 : 0.0; }
		}

		internal override bool AsBool
		{
			get { return data; }
		}

		internal override void WriteTo(StringBuilder aText, int aIndent, int aIndentInc, JSONTextMode aMode)
		{
			aText.Append(Value);
		}
	}

	/// <summary>
	/// JSON null: reads as a null string, false and 0.
	/// </summary>
	public class JSONNull : JSONNode
	{
		public override string Value
		{
			get { return null; }
		}

		internal override void WriteTo(StringBuilder aText, int aIndent, int aIndentInc, JSONTextMode aMode)
		{
			aText.Append("null");
		}
	}

	/// <summary>
	/// Stands for a key its parent does not have. It reads like null, enumerates nothing, and
	/// becomes a real object under that key when taken AsObject or written into, so
	/// root["a"]["b"] = 1 builds both levels.
	/// </summary>
	internal class JSONLazyCreator : JSONNull
	{
		private readonly JSONNode parent;
		private readonly string key;

		public JSONLazyCreator(JSONNode aParent, string aKey)
		{
			parent = aParent;
			key = aKey;
		}

		public override JSONObject AsObject
		{
			get
			{
				JSONObject created = new JSONObject();
				parent[key] = created;
				return created;
			}
		}

		public override JSONNode this[string aKey]
		{
			get { return new JSONLazyCreator(this, aKey); }
			set { AsObject[aKey] = value; }
		}
	}
}
