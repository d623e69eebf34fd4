using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using ReflexCLI.Attributes;
using ReflexCLI.Parameters;

namespace ReflexCLI
{
    /// <summary>
    /// Every [ConsoleCommand] static method of the loaded game assemblies, sorted by name, and the
    /// running of typed lines.
    /// </summary>
    public static class CommandRegistry
    {
        private static List<object> _Commands;
        private static int _CommandsTypeCount = -1;

        /// <summary>
        /// The commands, each a CommandDef.
        /// </summary>
        public static IEnumerable<object> GetCommands()
        {
            List<Type> types = TypeRegistry.ScriptTypes;
            if (_Commands != null && _CommandsTypeCount == types.Count)
                return _Commands;

            List<CommandDef> defs = new List<CommandDef>();
            for (int i = 0, c = types.Count; i < c; i++)
            {
                Type type = types[i];
                if (type.ContainsGenericParameters)
                    continue;

                ConsoleCommandClassCustomizerAttribute customizer = type.GetCustomAttribute<ConsoleCommandClassCustomizerAttribute>(false);
                string prefix = customizer != null && !string.IsNullOrEmpty(customizer.Name) ? customizer.Name + "." : "";

                MethodInfo[] methods = type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                for (int m = 0; m < methods.Length; m++)
                {
                    ConsoleCommandAttribute command = methods[m].GetCustomAttribute<ConsoleCommandAttribute>(false);
                    if (command == null)
                        continue;

                    string name = string.IsNullOrEmpty(command.Name) ? methods[m].Name : command.Name;
                    defs.Add(new CommandDef(prefix + name, methods[m]));
                }
            }

            defs.Sort((a, b) => string.CompareOrdinal(a.Name, b.Name));
            _Commands = new List<object>(defs);
            _CommandsTypeCount = types.Count;
            return _Commands;
        }

        /// <summary>
        /// The command with this name, ignoring case; null when there is none.
        /// </summary>
        public static CommandDef FindCommand(string name)
        {
            foreach (object cmd in GetCommands())
            {
                CommandDef def = (CommandDef)cmd;
                if (ParameterProcessor.StringEquals(def.Name, name))
                    return def;
            }
            return null;
        }

        /// <summary>
        /// Runs a typed line: the first word names the command, the others are its arguments.
        /// Gives the command's reply, "" for an empty line, or a one-line error.
        /// </summary>
        public static string Execute(string line)
        {
            List<string> words = SplitLine(line);
            if (words.Count == 0)
                return "";

            CommandDef def = FindCommand(words[0]);
            if (def == null)
                return Error("unknown command '" + words[0] + "' (PrintCommands lists them)");

            words.RemoveAt(0);
            return def.Run(words);
        }

        /// <summary>
        /// Suggestions for the word being typed at the end of the line: command names for the
        /// first word, then what the processor of the matching parameter offers.
        /// </summary>
        public static List<Suggestion> GetSuggestions(string line, int maxResults)
        {
            line = line ?? "";
            List<string> words = SplitLine(line);
            if (words.Count == 0 || char.IsWhiteSpace(line[line.Length - 1]))
                words.Add("");

            int index = words.Count - 1;
            if (index == 0)
                return ParameterProcessor.GetProcessor(typeof(CommandDef)).GetSuggestions(typeof(CommandDef), words[0], null, maxResults);

            CommandDef def = FindCommand(words[0]);
            if (def == null || index > def.Parameters.Length)
                return new List<Suggestion>();

            ParameterInfo parameter = def.Parameters[index - 1];
            return ParameterProcessor.GetProcessor(parameter.ParameterType).GetSuggestions(parameter.ParameterType, words[index], parameter.GetCustomAttributes(true), maxResults);
        }

        /// <summary>
        /// Splits a line at white space; double quotes keep spaces inside one word ("a b").
        /// </summary>
        public static List<string> SplitLine(string line)
        {
            List<string> words = new List<string>();
            StringBuilder word = new StringBuilder();
            bool inQuotes = false;
            bool hasWord = false;

            foreach (char ch in line ?? "")
            {
                if (ch == '"')
                {
                    inQuotes = !inQuotes;
                    hasWord = true;
                }
                else if (char.IsWhiteSpace(ch) && !inQuotes)
                {
                    if (hasWord)
                        words.Add(word.ToString());
                    word.Length = 0;
                    hasWord = false;
                }
                else
                {
                    word.Append(ch);
                    hasWord = true;
                }
            }

            if (hasWord)
                words.Add(word.ToString());

            return words;
        }

        /// <summary>
        /// An error reply, always a single line.
        /// </summary>
        internal static string Error(string message)
        {
            return "Error: " + message.Replace("\r", " ").Replace("\n", " ");
        }
    }
}
