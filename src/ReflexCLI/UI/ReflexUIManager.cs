using System.Collections.Generic;
using ReflexCLI.User;
using UnityEngine;
using UnityEngine.UI;

namespace ReflexCLI.UI
{
    /// <summary>
    /// Sits on the console canvas: opens the console when its key is pressed (while it has one;
    /// the key does not close it), closes it on Escape or Exit, feeds the keyboard to the input
    /// line while open, and keeps the output log.
    /// </summary>
    public class ReflexUIManager : MonoBehaviour
    {
        /// <summary>
        /// The reply to the last submitted line, without trailing line breaks ("" when it had
        /// none). Set it to null to tell whether the next line gets submitted at all.
        /// </summary>
        public static string LastReply;

        private static ReflexUIManager instance;

        [SerializeField]
        protected GameObject consoleRoot;
        [SerializeField]
        protected Text outputText;
        [SerializeField]
        protected ReflexTextInputHandler inputHandler;
        [SerializeField]
        protected int maxOutputLines = 100;

        private bool isOpen;
        private List<string> outputLines = new List<string>();

        public static bool IsOpen
        {
            get { return instance != null && instance.isOpen; }
        }

        public static void StaticClose()
        {
            if (instance != null)
                instance.Close();
        }

        void Awake()
        {
            instance = this;
            if (inputHandler == null)
                inputHandler = GetComponent<ReflexTextInputHandler>();
            SetVisible(false);
        }

        void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
                if (isOpen)
                {
                    isOpen = false;
                    ConsoleStatus.RaiseClosed();
                }
            }
        }

        void Update()
        {
            if (!isOpen)
            {
                if (Settings.HasOpenConsoleKey() && Input.GetKeyDown(Settings.OpenConsoleKey))
                    Open();
                // The key that opened the console is not typed into it.
                return;
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Close();
                return;
            }

            if (inputHandler != null)
                inputHandler.ProcessInput();
        }

        public void Open()
        {
            if (isOpen)
                return;

            isOpen = true;
            SetVisible(true);
            ConsoleStatus.RaiseOpened();
        }

        public void Close()
        {
            if (!isOpen)
                return;

            isOpen = false;
            SetVisible(false);
            // A line left unsubmitted is dropped, so the console opens again on an empty line.
            if (inputHandler != null)
                inputHandler.Line = "";
            ConsoleStatus.RaiseClosed();
        }

        /// <summary>
        /// Records a submitted line and its reply in the log and in LastReply.
        /// </summary>
        public void AddOutput(string line, string reply)
        {
            LastReply = reply == null ? "" : reply.TrimEnd('\n', '\r');
            outputLines.Add("> " + line);
            if (LastReply.Length > 0)
                outputLines.Add(LastReply);
            while (outputLines.Count > maxOutputLines)
                outputLines.RemoveAt(0);

            if (outputText != null)
                outputText.text = string.Join("\n", outputLines);
        }

        private void SetVisible(bool visible)
        {
            if (consoleRoot != null)
                consoleRoot.SetActive(visible);
        }
    }
}
