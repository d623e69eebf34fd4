using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
	/// <summary>
	/// An ordered list of values, as Parse reads it from [ ... ]; enumerating gives each item with
	/// an empty key.
	/// </summary>
	public class JSONArray : JSONNode
	{
		private readonly List<JSONNode> items = new List<JSONNode>();

		public void Add(JSONNode aItem)
		{
			items.Add(aItem ?? new JSONNull());
		}

		public override Enumerator GetEnumerator()
		{
			return new Enumerator(items);
		}

		internal override void WriteTo(StringBuilder aText, int aIndent, int aIndentInc, JSONTextMode aMode)
		{
			aText.Append('[');
			for (int i = 0; i < items.Count; i++)
			{
				if (i > 0)
				{
					aText.Append(',');
				}
				if (aMode == JSONTextMode.Indent)
				{
					aText.Append('\n').Append(' ', aIndent + aIndentInc);
				}
				items[i].WriteTo(aText, aIndent + aIndentInc, aIndentInc, aMode);
			}
			if (aMode == JSONTextMode.Indent && items.Count > 0)
			{
				aText.Append('\n').Append(' ', aIndent);
			}
			aText.Append(']');
		}
	}
}
