/*
 * Converts input to an enum value, first through the base class's named-value lookup and then
 * through Enum.Parse. Completion lists the enum's static members and matches the typed prefix
 * against either a member's name or its numeric value.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ReflexCLI.Parameters;

namespace ReflexCLI.DefaultParameterProcessors
{
    public class EnumProcessor : ParameterProcessor
    {
        public override object ConvertString(Type type, string inString)
        {
            object result = GetMatchingNamedValue(type, inString);

            if (result == null)
            {
                // This Enum.Parse overload is case-sensitive, accepts names or numeric strings and
                // throws when the text is neither; "2" yields the value 2 even if no member
                // defines it.
                return Enum.Parse(type, inString);
            }

            return result;
        }

        public override List<Suggestion> GetSuggestions(Type type, string subStr, object[] attributes, int maxResults)
        {
            List<Suggestion> suggestions = new List<Suggestion>();

            // An enum's only static fields are its named constants, so each name found here parses
            // back with Enum.Parse.
            MemberInfo[] members = type.GetMembers(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

            for (int i = 0, c = members.Length; i < c && suggestions.Count < maxResults; i++)
            {
                string name = members[i].Name;

                // Format "D" gives the underlying integer, so typing "3" matches a member whose
                // value is 3, shown as Name (3).
                string value = ((Enum)Enum.Parse(type, name)).ToString("D");
                if (StringStartsWith(name, subStr) || StringStartsWith(value, subStr))
                {
                    string display = string.Format("{0} ({1})", name, value);
                    suggestions.Add(new Suggestion(name, display));
                }
            }

            return suggestions;
        }
    }
}
