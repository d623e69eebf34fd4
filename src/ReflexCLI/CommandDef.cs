/*
 * Turns the words typed after a command name into arguments for its static method and runs it.
 * Usage text comes from GetCommandFormat, and every error reply goes through CommandRegistry.Error
 * so it stays on one line. Run first folds surplus words into a trailing string parameter. It then
 * converts each word with the ParameterProcessor chosen for that parameter's type, fills missing
 * trailing arguments, and invokes the method.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ReflexCLI.Parameters;

namespace ReflexCLI
{
    /// <summary>
    /// One console command: its full name and the static method it runs.
    /// </summary>
    public class CommandDef
    {
        private string _Name;
        private MethodInfo _Method;
        private ParameterInfo[] _Parameters;

        public CommandDef(string name, MethodInfo method)
        {
            _Name = name;
            _Method = method;
            // Read once here; GetCommandFormat and Run both index this array.
            _Parameters = method.GetParameters();
        }

        public string Name
        {
            get { return _Name; }
        }

        public MethodInfo Method
        {
            get { return _Method; }
        }

        public ParameterInfo[] Parameters
        {
            get { return _Parameters; }
        }

        /// <summary>
        /// The name followed by the parameters: "Options.SetBirbLevel &lt;newBirbLevel&gt;", with
        /// parameters that have a default value in brackets: "[sceneName]".
        /// </summary>
        public string GetCommandFormat()
        {
            string format = _Name;

            for (int i = 0, c = _Parameters.Length; i < c; i++)
            {
                ParameterInfo parameter = _Parameters[i];
                format += parameter.HasDefaultValue ? " [" + parameter.Name + "]" : " <" + parameter.Name + ">";
            }

            return format;
        }

        /// <summary>
        /// Converts the words after the command name into its arguments and runs it. Gives the
        /// return value as text ("" for void), or a one-line error.
        /// </summary>
        public string Run(List<string> words)
        {
            object[] args = new object[_Parameters.Length];

            if (words.Count > _Parameters.Length)
            {
                // Extra words go to a last string parameter, so "Echo hello there" echoes both words.
                if (_Parameters.Length > 0 && _Parameters[_Parameters.Length - 1].ParameterType == typeof(string))
                {
                    // Example: parameters (int n, string s) with words ["3","a","b"] give last =
                    // 1, joined = "a b", and words become ["3","a b"]; GetRange builds a new list,
                    // so the caller's list is untouched.
                    int last = _Parameters.Length - 1;
                    string joined = string.Join(" ", words.GetRange(last, words.Count - last));
                    words = words.GetRange(0, last);
                    words.Add(joined);
                }
                else
                {
                    return CommandRegistry.Error("too many arguments. Usage: " + GetCommandFormat());
                }
            }

            for (int i = 0, c = _Parameters.Length; i < c; i++)
            {
                ParameterInfo parameter = _Parameters[i];
                Type type = parameter.ParameterType;

                if (i >= words.Count)
                {
                    // A missing string parameter with no default is not an error; it receives "".
                    if (!parameter.HasDefaultValue && type != typeof(string))
                        return CommandRegistry.Error("missing " + parameter.Name + ". Usage: " + GetCommandFormat());

                    args[i] = parameter.HasDefaultValue ? parameter.DefaultValue : "";
                    continue;
                }

                object value;
                try
                {
                    value = ParameterProcessor.GetProcessor(type).ConvertString(type, words[i]);
                }
                catch (Exception)
                {
                    // A conversion that throws is treated like one that gives null, so the check
                    // below reports both the same way.
                    value = null;
                }

                // Null is accepted only for string parameters, and a non-null value whose type
                // does not match the parameter is rejected, so Invoke never gets a mismatched
                // argument.
                if ((value == null && type != typeof(string)) || (value != null && !type.IsInstanceOfType(value)))
                    return CommandRegistry.Error("'" + words[i] + "' is not a valid " + type.Name + " for " + parameter.Name + ". Usage: " + GetCommandFormat());

                args[i] = value;
            }

            object result;
            try
            {
                // The target is null because only static methods are registered.
                result = _Method.Invoke(null, args);
            }
            catch (TargetInvocationException e)
            {
                // Reports the exception the command itself threw rather than the reflection
                // wrapper.
                Exception inner = e.InnerException != null ? e.InnerException : e;
                UnityEngine.Debug.LogException(inner);
                return CommandRegistry.Error(_Name + " failed: " + inner.GetType().Name + ": " + inner.Message);
            }

            return result == null ? "" : result.ToString();
        }
    }
}
