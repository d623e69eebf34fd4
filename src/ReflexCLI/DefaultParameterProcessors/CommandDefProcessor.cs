/*
 * Completes and converts CommandDef parameters by walking every command in CommandRegistry.
 * Suggestions are built hierarchically on dot-separated names, and conversion returns the first
 * command whose name StringEquals the input.
 */
using System;
using System.Collections.Generic;
using ReflexCLI.Parameters;

namespace ReflexCLI.DefaultParameterProcessors
{
    [ParameterProcessor(typeof(CommandDef))]
    public class CommandDefProcessor : ParameterProcessor
    {
        public override List<Suggestion> GetSuggestions(Type type, string subStr, object[] attributes, int maxResults)
        {
            List<Suggestion> suggestions = new List<Suggestion>();

            foreach (var cmd in CommandRegistry.GetCommands())
            {
                // Each registry entry is cast to CommandDef, and the cast throws if the registry
                // yields anything else.
                CommandDef def = (CommandDef)cmd;
                AddHierarchically(suggestions, def.Name, subStr, '.');

                // Checked after each command is added, so scanning ends as soon as exactly
                // maxResults suggestions exist.
                if (suggestions.Count == maxResults)
                    break;
            }

            return suggestions;
        }

        public override object ConvertString(Type type, string inString)
        {
            foreach (var cmd in CommandRegistry.GetCommands())
            {
                CommandDef def = (CommandDef)cmd;

                if (StringEquals(inString, def.Name))
                    return def;
            }

            return default(CommandDef);
        }
    }
}
