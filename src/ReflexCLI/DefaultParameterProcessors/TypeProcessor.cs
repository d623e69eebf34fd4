/*
 * Completes and resolves System.Type parameters. Completion scans TypeRegistry.AllTypes,
 * optionally narrowed by a SubtypeOfAttribute among the parameter's attributes, and adds each full
 * name hierarchically on dots. Conversion tries Type.GetType first and then each loaded assembly
 * in turn.
 */
using System;
using System.Collections.Generic;
using ReflexCLI.Attributes;
using ReflexCLI.Parameters;

namespace ReflexCLI.DefaultParameterProcessors
{
    [ParameterProcessor(typeof(Type))]
    public class TypeProcessor : ParameterProcessor
    {
        public override List<Suggestion> GetSuggestions(Type inType, string subStr, object[] attributes, int maxResults)
        {
            // Only the first SubtypeOfAttribute found is used; with none, or with null attributes,
            // every registered type is offered.
            SubtypeOfAttribute attr = null;
            if (attributes != null)
            {
                for (int i = 0, c = attributes.Length; i < c; i++)
                {
                    SubtypeOfAttribute subtypeOfAttr = attributes[i] as SubtypeOfAttribute;
                    if (subtypeOfAttr != null)
                    {
                        attr = subtypeOfAttr;
                        break;
                    }
                }
            }

            List<ReflexCLI.Parameters.Suggestion> suggestions = new List<ReflexCLI.Parameters.Suggestion>();
            List<Type> allTypes = TypeRegistry.AllTypes;

            for (int i = 0, c = allTypes.Count; i < c && suggestions.Count < maxResults; i++)
            {
                Type type = allTypes[i];

                // A type is skipped only when a filter exists and rejects it.
                if ((attr == null || attr.IsValidType(type)) == false)
                    continue;

                string fullName = type.FullName;
                AddHierarchically(suggestions, fullName, subStr, '.');
            }

            return suggestions;
        }

        public override object ConvertString(Type inType, string inString)
        {
            // Without an assembly-qualified name Type.GetType searches only the calling assembly
            // and mscorlib and returns null on a miss, so the loop below reaches types in other
            // loaded assemblies.
            Type type = Type.GetType(inString);

            if (type != null)
                return type;

            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            for (int i = 0, c = assemblies.Length; i < c; i++)
            {
                type = assemblies[i].GetType(inString);

                if (type != null)
                    return type;
            }

            // Reached when no loaded assembly defines a type with this full name.
            return null;
        }
    }
}
