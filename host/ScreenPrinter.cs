using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using ReflexCLI.UI;
using Rewired.UI.ControlMapper;
using Skatebirb;
using Skatebirb.Menus;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The host's screen: each window the game shows with its visible texts, one line a menu
    /// item (its texts, a toggle's [x] or [ ], the selected part of a row in [ ]); the selected
    /// item is marked with "> ". Texts shown on a canvas outside any window (the FPS counter,
    /// the loading screen) follow under the canvas's name, and named images as (name), with
    /// their fill when partly filled; an open control mapper last.
    /// </summary>
    public static class ScreenPrinter
    {
        public static string Print()
        {
            var screen = new StringBuilder();
            GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
            foreach (Canvas canvas in Object.FindObjectsOfType<Canvas>())
            {
                if (canvas.transform.parent == null && canvas.GetComponent<ReflexUIManager>() == null)
                {
                    var loose = new List<string>();
                    Walk(canvas.transform, selected, screen, loose);
                    if (loose.Count > 0)
                    {
                        screen.AppendLine("[" + canvas.name + "]");
                        loose.ForEach(line => screen.AppendLine(line));
                    }
                }
            }
            foreach (ControlMapper mapper in Object.FindObjectsOfType<ControlMapper>())
            {
                if (mapper.isOpen)
                {
                    screen.AppendLine("[ControlMapper] open");
                }
            }
            return screen.ToString();
        }

        /// <summary>
        /// Prints shown windows as they come; what lies outside windows goes to loose.
        /// </summary>
        static void Walk(Transform node, GameObject selected, StringBuilder screen, List<string> loose)
        {
            BasicWindow window = node.GetComponent<BasicWindow>();
            if (window != null)
            {
                if (window.gameObject.activeInHierarchy && (window.CurWindowState == BasicWindow.WindowState.Shown || window.CurWindowState == BasicWindow.WindowState.Showing))
                {
                    var lines = new List<string>();
                    Lines(node, selected, lines);
                    screen.AppendLine("[" + window.GetType().Name + "] " + window.name);
                    lines.ForEach(line => screen.AppendLine(line));
                }
                return;
            }
            if (!node.gameObject.activeInHierarchy)
            {
                return;
            }
            Own(node, loose, "    ");
            foreach (Transform child in node)
            {
                Walk(child, selected, screen, loose);
            }
        }

        /// <summary>
        /// The lines of a window: a menu item (a selectable, or a game menu item holding some)
        /// on one line, other texts one line each.
        /// </summary>
        static void Lines(Transform node, GameObject selected, List<string> lines)
        {
            if (!node.gameObject.activeInHierarchy)
            {
                return;
            }
            if (IsItem(node))
            {
                var parts = new List<string>();
                Row(node, selected, parts);
                bool isSelected = selected != null && selected.activeInHierarchy && selected.transform.IsChildOf(node);
                if (parts.Count > 0)
                {
                    lines.Add((isSelected ? "  > " : "    ") + string.Join(" ", parts));
                }
                return;
            }
            Own(node, lines, "    ");
            foreach (Transform child in node)
            {
                Lines(child, selected, lines);
            }
        }

        static bool IsItem(Transform node)
        {
            return node.GetComponent<Selectable>() != null || node.GetComponent<IOptionMenuItem>() != null || node.GetComponent<IButtonMenuItem>() != null;
        }

        /// <summary>
        /// The texts of a menu item and its parts; the selected part of an item with several is
        /// put in brackets.
        /// </summary>
        static void Row(Transform node, GameObject selected, List<string> parts)
        {
            if (!node.gameObject.activeInHierarchy)
            {
                return;
            }
            var own = new List<string>();
            Own(node, own, "");
            var inner = new List<string>(own);
            foreach (Transform child in node)
            {
                Row(child, selected, inner);
            }
            Toggle toggle = node.GetComponent<Toggle>();
            if (toggle != null)
            {
                inner.Add(toggle.isOn ? "[x]" : "[ ]");
            }
            Slider slider = node.GetComponent<Slider>();
            if (slider != null)
            {
                inner.Add("=" + slider.value.ToString("0.##"));
            }
            bool isPart = node.GetComponent<Selectable>() != null && selected != null && node.gameObject == selected
                && node.parent != null && node.parent.GetComponentInParent<IOptionMenuItem>() != null;
            if (isPart && inner.Count > 0)
            {
                parts.Add("[" + string.Join(" ", inner) + "]");
            }
            else
            {
                parts.AddRange(inner);
            }
        }

        /// <summary>
        /// A text as it reads on screen: rich-text tags dropped, its lines joined by " / ".
        /// </summary>
        static void Visible(string text, List<string> lines, string indent)
        {
            var shown = new List<string>();
            foreach (string line in Regex.Replace(text ?? "", "<[^>]*>", "").Split('\n'))
            {
                if (line.Trim().Length > 0)
                {
                    shown.Add(line.Trim());
                }
            }
            if (shown.Count > 0)
            {
                lines.Add(indent + string.Join(" / ", shown));
            }
        }

        /// <summary>
        /// The object's own text (TextMesh Pro or UI Text) and named image.
        /// </summary>
        static void Own(Transform node, List<string> lines, string indent)
        {
            TMP_Text tmp = node.GetComponent<TMP_Text>();
            if (tmp != null && tmp.enabled)
            {
                Visible(tmp.text, lines, indent);
            }
            Text text = node.GetComponent<Text>();
            if (text != null && text.enabled)
            {
                Visible(text.text, lines, indent);
            }
            Image image = node.GetComponent<Image>();
            if (image != null && image.enabled && image.sprite != null && !string.IsNullOrEmpty(image.sprite.name))
            {
                lines.Add(indent + "(" + image.sprite.name + (image.fillAmount < 1f ? " " + Mathf.RoundToInt(image.fillAmount * 100) + "%" : "") + ")");
            }
        }
    }
}
