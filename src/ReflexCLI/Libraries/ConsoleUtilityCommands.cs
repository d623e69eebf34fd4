/*
 * Declares built-in console commands through ConsoleCommand attributes on private static methods:
 * echoing input, clearing input history, closing the console UI and listing the format of every
 * registered command.
 */
using ReflexCLI.Attributes;
using ReflexCLI.UI;
using System;

namespace ReflexCLI.Libraries
{
    [ConsoleCommandClassCustomizer("")]
    public static class ConsoleUtilityCommands
    {
        [ConsoleCommand("")]
        private static string Echo(string input)
        {
            return input;
        }

        [ConsoleCommand("")]
        private static void ClearHistory()
        {
            // The generic Object.FindObjectsOfType returns only active objects, so inactive input
            // handlers keep their history.
            ReflexTextInputHandler[] inputs = UnityEngine.Object.FindObjectsOfType<ReflexTextInputHandler>();

            for (int i = 0, c = inputs.Length; i < c; i++)
            {
                var input = inputs[i];

                input.ClearHistory();
            }
        }

        [ConsoleCommand("")]
        private static void Exit()
        {
            ReflexUIManager.StaticClose();
        }

        [ConsoleCommand("")]
        private static string PrintCommands()
        {
            string ret = "";

            foreach (var cmd in CommandRegistry.GetCommands())
            {
                CommandDef def = (CommandDef)cmd;
                // Builds one line per command, each ending in a newline, including the last.
                ret += def.GetCommandFormat() + "\n";
            }

            return ret;
        }
    }
}
