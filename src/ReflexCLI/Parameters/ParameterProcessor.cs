using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using ReflexCLI.DefaultParameterProcessors;

namespace ReflexCLI.Parameters
{
    /// <summary>
    /// Turns a typed word into a parameter's value and suggests words for it. A processor serves
    /// the types its ParameterProcessor attributes name and the types derived from them; enums go
    /// to EnumProcessor and everything else to the default conversion (int, float, bool, string…
    /// in the invariant culture).
    /// </summary>
    public abstract class ParameterProcessor
    {
        private static Dictionary<Type, ParameterProcessor> _Processors;
        private static int _ProcessorsTypeCount = -1;
        private static readonly ParameterProcessor _Default = new DefaultProcessor();

        public virtual List<Suggestion> GetSuggestions(Type type, string subStr, object[] attributes, int maxResults)
        {
            return new List<Suggestion>();
        }

        /// <summary>
        /// Throws (or gives null) when the word does not convert.
        /// </summary>
        public virtual object ConvertString(Type type, string inString)
        {
            if (type == typeof(string))
                return inString;

            if (type.IsEnum)
            {
                object named = GetMatchingNamedValue(type, inString);
                return named != null ? named : Enum.Parse(type, inString, true);
            }

            return Convert.ChangeType(inString, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The processor for a parameter type: the nearest registered type up its base chain, else
        /// the default one.
        /// </summary>
        public static ParameterProcessor GetProcessor(Type type)
        {
            Dictionary<Type, ParameterProcessor> processors = GetProcessors();

            for (Type t = type; t != null; t = t.BaseType)
            {
                ParameterProcessor processor;
                if (processors.TryGetValue(t, out processor))
                    return processor;
            }

            return _Default;
        }

        private static Dictionary<Type, ParameterProcessor> GetProcessors()
        {
            List<Type> types = TypeRegistry.ScriptTypes;
            if (_Processors != null && _ProcessorsTypeCount == types.Count)
                return _Processors;

            _Processors = new Dictionary<Type, ParameterProcessor>();
            for (int i = 0, c = types.Count; i < c; i++)
            {
                Type type = types[i];
                if (type.IsAbstract || !typeof(ParameterProcessor).IsAssignableFrom(type))
                    continue;

                object[] attributes = type.GetCustomAttributes(typeof(ParameterProcessorAttribute), false);
                if (attributes.Length == 0)
                    continue;

                ParameterProcessor processor = (ParameterProcessor)Activator.CreateInstance(type);
                for (int a = 0; a < attributes.Length; a++)
                {
                    _Processors[((ParameterProcessorAttribute)attributes[a]).ProcessedType] = processor;
                }
            }

            // Enums have System.Enum as their base type, so this catches every enum.
            if (!_Processors.ContainsKey(typeof(Enum)))
                _Processors[typeof(Enum)] = new EnumProcessor();

            _ProcessorsTypeCount = types.Count;
            return _Processors;
        }

        /// <summary>
        /// The options that start with subStr (case-blind), at most maxResults of them.
        /// </summary>
        public static List<Suggestion> GetMatchingSuggestions(IEnumerable<string> options, string subStr, int maxResults)
        {
            List<Suggestion> suggestions = new List<Suggestion>();

            foreach (string option in options)
            {
                if (suggestions.Count >= maxResults)
                    break;

                if (StringStartsWith(option, subStr))
                    suggestions.Add(option);
            }

            return suggestions;
        }

        /// <summary>
        /// Case-blind; an empty or null start matches everything.
        /// </summary>
        public static bool StringStartsWith(string str, string start)
        {
            if (string.IsNullOrEmpty(start))
                return true;

            return str != null && str.StartsWith(start, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Exact match, ignoring case.
        /// </summary>
        public static bool StringEquals(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The value of the type's public static field (an enum's named value) whose name equals
        /// inString ignoring case; null when there is none.
        /// </summary>
        public static object GetMatchingNamedValue(Type type, string inString)
        {
            FieldInfo[] fields = type.GetFields(BindingFlags.Static | BindingFlags.Public);

            for (int i = 0, c = fields.Length; i < c; i++)
            {
                if (StringEquals(fields[i].Name, inString))
                    return fields[i].GetValue(null);
            }

            return null;
        }

        /// <summary>
        /// Suggests fullName one level at a time: only up to (and including) the first separator
        /// after what is typed, once. With "Op" typed, "Options.SetBirbLevel" offers "Options.";
        /// with "Options." typed, it offers the whole name.
        /// </summary>
        public static void AddHierarchically(List<Suggestion> suggestions, string fullName, string subStr, char separator)
        {
            if (subStr == null)
                subStr = "";

            if (!StringStartsWith(fullName, subStr))
                return;

            int end = fullName.IndexOf(separator, subStr.Length);
            string value = end < 0 ? fullName : fullName.Substring(0, end + 1);

            for (int i = 0, c = suggestions.Count; i < c; i++)
            {
                if (suggestions[i].Value == value)
                    return;
            }

            suggestions.Add(value);
        }

        /// <summary>
        /// Serves every type no other processor claims.
        /// </summary>
        private class DefaultProcessor : ParameterProcessor
        {
        }
    }
}
