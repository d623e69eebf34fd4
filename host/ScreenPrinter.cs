using System.Text;
using Skatebirb.Menus;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    /// <summary>
    /// The host's screen: each window the game shows, with the texts visible in it; the selected
    /// item is marked with "> ".
    /// </summary>
    public static class ScreenPrinter
    {
        public static string Print()
        {
            var screen = new StringBuilder();
            GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
            foreach (BasicWindow window in Object.FindObjectsOfType<BasicWindow>())
            {
                if (window.CurWindowState != BasicWindow.WindowState.Shown && window.CurWindowState != BasicWindow.WindowState.Showing)
                {
                    continue;
                }
                screen.AppendLine("[" + window.GetType().Name + "] " + window.name);
                foreach (TMP_Text text in window.GetComponentsInChildren<TMP_Text>())
                {
                    if (string.IsNullOrEmpty(text.text))
                    {
                        continue;
                    }
                    bool isSelected = selected != null && text.transform.IsChildOf(selected.transform);
                    screen.AppendLine((isSelected ? "  > " : "    ") + text.text.Replace("\n", " / "));
                }
            }
            return screen.ToString();
        }
    }
}
