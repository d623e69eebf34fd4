using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
	/// <summary>
	/// String-keyed members kept in the order they were first added. Setting an existing key
	/// replaces its value in place; reading a missing key gives a placeholder that adds itself
	/// once used as an object or written into.
	/// </summary>
	public class JSONObject : JSONNode
	{
		private readonly List<KeyValuePair<string, JSONNode>> members = new List<KeyValuePair<string, JSONNode>>();
		private readonly Dictionary<string, int> indexOfKey = new Dictionary<string, int>();

		public override JSONNode this[string aKey]
		{
			get
			{
				int index;
				if (indexOfKey.TryGetValue(aKey, out index))
				{
					return members[index].Value;
				}
				return new JSONLazyCreator(this, aKey);
			}
			set
			{
				if (value == null)
				{
					value = new JSONNull();
				}
				int index;
				if (indexOfKey.TryGetValue(aKey, out index))
				{
					members[index] = new KeyValuePair<string, JSONNode>(aKey, value);
				}
				else
				{
					indexOfKey.Add(aKey, members.Count);
					members.Add(new KeyValuePair<string, JSONNode>(aKey, value));
				}
			}
		}

		public override Enumerator GetEnumerator()
		{
			return new Enumerator(members);
		}

		internal override void WriteTo(StringBuilder aText, int aIndent, int aIndentInc, JSONTextMode aMode)
		{
			aText.Append('{');
			for (int i = 0; i < members.Count; i++)
			{
				if (i > 0)
				{
					aText.Append(',');
				}
				if (aMode == JSONTextMode.Indent)
				{
					aText.Append('\n').Append(' ', aIndent + aIndentInc);
				}
				WriteString(aText, members[i].Key);
				aText.Append(aMode == JSONTextMode.Indent ? " : " : ":");
				members[i].Value.WriteTo(aText, aIndent + aIndentInc, aIndentInc, aMode);
			}
			if (aMode == JSONTextMode.Indent && members.Count > 0)
			{
				aText.Append('\n').Append(' ', aIndent);
			}
			aText.Append('}');
		}
	}
}
