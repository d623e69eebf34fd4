/*
 * Completes and resolves GameObject and Component parameters by name among objects found through
 * Utils.FindObjectsOfType, with Settings.IncludeInactiveObjects deciding whether inactive ones
 * count. Spaces in object names become underscores both in suggestions and in matching, so a
 * suggested name converts back to the same object.
 */
using System;
using System.Collections.Generic;
using ReflexCLI.Parameters;
using UnityEngine;

namespace ReflexCLI.DefaultParameterProcessors
{
    [ParameterProcessor(typeof(GameObject))]
    [ParameterProcessor(typeof(Component))]
    public class UnityComponentProcessor : ParameterProcessor
    {
        public override List<Suggestion> GetSuggestions(Type type, string subStr, object[] attributes, int maxResults)
        {
            List<Suggestion> suggestions = new List<Suggestion>();

            // Remove leading and trailing quotes if the user is entering a string
            subStr = subStr.Trim('"');

            List<UnityEngine.Object> objects = FindObjectsOfType(type);

            for (int i = 0, c = objects.Count; i < c; i++)
            {
                string name = objects[i].name;
                // An object called "Main Camera" is offered as Main_Camera.
                name = name.Replace(' ', '_');

                if (StringStartsWith(name, subStr))
                {
                    // The string converts implicitly to a Suggestion with equal value and display,
                    // and every match is added regardless of maxResults.
                    suggestions.Add(name);
                }
            }

            return suggestions;
        }

        public override object ConvertString(Type type, string inString)
        {
            List<UnityEngine.Object> objects = FindObjectsOfType(type);

            for (int i = 0, c = objects.Count; i < c; i++)
            {
                UnityEngine.Object obj = objects[i];

                // Exact, case-sensitive comparison on the underscored name; when several objects
                // share it, the first in the list is returned.
                if (obj.name.Replace(' ', '_') == inString)
                {
                    return obj;
                }
            }

            return null;
        }

        List<UnityEngine.Object> FindObjectsOfType(Type type)
        {
            return Utils.FindObjectsOfType(type, Settings.IncludeInactiveObjects);
        }
    }
}
