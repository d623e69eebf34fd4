using System.Collections.Generic;
using ReflexCLI.Parameters;
using UnityEngine;
using UnityEngine.UI;

namespace ReflexCLI.UI
{
    /// <summary>
    /// The console's input line: typed characters, Backspace, Up/Down through the history, Tab to
    /// take the first suggestion, Return to run the line.
    /// </summary>
    public class ReflexTextInputHandler : MonoBehaviour
    {
        [SerializeField]
        protected Text inputText;
        [SerializeField]
        protected ReflexUIManager uiManager;
        [SerializeField]
        protected int maxSuggestions = 10;

        private string line = "";
        private List<string> history = new List<string>();
        private int historyIndex;

        public string Line
        {
            get { return line; }
            set
            {
                line = value ?? "";
                Refresh();
            }
        }

        /// <summary>
        /// Suggestions for the word being typed.
        /// </summary>
        public List<Suggestion> Suggestions
        {
            get { return CommandRegistry.GetSuggestions(line, maxSuggestions); }
        }

        public IList<string> History
        {
            get { return history.AsReadOnly(); }
        }

        void Awake()
        {
            if (uiManager == null)
                uiManager = GetComponent<ReflexUIManager>();
            Refresh();
        }

        /// <summary>
        /// Reads this frame's keyboard; called by the UI manager while the console is open.
        /// </summary>
        public void ProcessInput()
        {
            foreach (char ch in Input.inputString)
            {
                if (ch == '\b')
                {
                    if (line.Length > 0)
                        line = line.Substring(0, line.Length - 1);
                }
                else if (ch != '\n' && ch != '\r')
                {
                    line += ch;
                }
            }

            if (Input.GetKeyDown(KeyCode.UpArrow) && historyIndex > 0)
                line = history[--historyIndex];
            if (Input.GetKeyDown(KeyCode.DownArrow) && historyIndex < history.Count)
                line = ++historyIndex < history.Count ? history[historyIndex] : "";
            if (Input.GetKeyDown(KeyCode.Tab))
                AutoComplete();

            Refresh();

            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
                Submit();
        }

        /// <summary>
        /// Runs the line, adds it to the history and the log, and empties the input. Gives the
        /// reply; a blank line is not run.
        /// </summary>
        public string Submit()
        {
            string submitted = line;
            Line = "";
            if (string.IsNullOrWhiteSpace(submitted))
                return null;

            history.Add(submitted);
            historyIndex = history.Count;

            string reply = CommandRegistry.Execute(submitted);
            if (uiManager != null)
                uiManager.AddOutput(submitted, reply);
            else
                ReflexUIManager.LastReply = reply.TrimEnd('\n', '\r');
            return reply;
        }

        public void ClearHistory()
        {
            history.Clear();
            historyIndex = 0;
        }

        /// <summary>
        /// Replaces the word being typed with the first suggestion; a space follows a complete word.
        /// </summary>
        public void AutoComplete()
        {
            List<Suggestion> suggestions = Suggestions;
            if (suggestions.Count == 0)
                return;

            int start = line.LastIndexOf(' ') + 1;
            string value = suggestions[0].Value;
            line = line.Substring(0, start) + value + (value.EndsWith(".") ? "" : " ");
        }

        private void Refresh()
        {
            if (inputText != null)
                inputText.text = "> " + line;
        }
    }
}
