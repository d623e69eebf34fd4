/*
 * Offers completion for bool parameters by filtering the two fixed strings True and False against
 * the typed prefix through the base class's matching helper.
 */
using System;
using System.Collections.Generic;
using ReflexCLI.Parameters;

namespace ReflexCLI.DefaultParameterProcessors
{
    [ParameterProcessor(typeof(bool))]
    public class BoolProcessor : ParameterProcessor
    {
        string[] suggestions = new string[] { "True", "False" };

        public override List<Suggestion> GetSuggestions(Type type, string subStr, object[] attributes, int maxResults)
        {
            return GetMatchingSuggestions(suggestions, subStr, maxResults);
        }
    }
}
