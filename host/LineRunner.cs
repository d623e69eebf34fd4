using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Carries out one input line: press, hold, axis, wait, console, screen, object, controller or
    /// quit. Returns false
    /// when the host should end.
    /// </summary>
    public class LineRunner
    {
        private readonly TextWriter output;

        public LineRunner(TextWriter output)
        {
            this.output = output;
        }

        public bool Run(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return true;
            }
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string rest = line.Substring(words[0].Length).Trim();
            switch (words[0])
            {
                case "press":
                    Press(words[1]);
                    break;
                case "hold":
                    // hold ACTION [ACTION...] SECONDS: several actions are held together.
                    for (int i = 1; i < words.Length - 1; i++)
                    {
                        InputDevice.SetButton(words[i], true);
                    }
                    Engine.Run(Seconds(words, words.Length - 1));
                    for (int i = 1; i < words.Length - 1; i++)
                    {
                        InputDevice.SetButton(words[i], false);
                    }
                    Engine.Frame();
                    break;
                case "axis":
                    InputDevice.SetAxis(words[1], Number(words[2]));
                    if (words.Length > 3)
                    {
                        Engine.Run(Seconds(words, 3));
                    }
                    else
                    {
                        Engine.Frame();
                    }
                    InputDevice.SetAxis(words[1], 0);
                    Engine.Frame();
                    break;
                case "wait":
                    Engine.Run(Seconds(words, 1));
                    break;
                case "console":
                    output.WriteLine(Console(rest));
                    break;
                case "screen":
                    output.Write(ScreenPrinter.Print());
                    break;
                case "object":
                    output.WriteLine(Describe(rest));
                    break;
                case "controller":
                    Controller(words[1]);
                    break;
                case "quit":
                    return false;
                default:
                    output.WriteLine("unknown line: " + line);
                    break;
            }
            output.Flush();
            return !Engine.QuitRequested;
        }

        /// <summary>
        /// Presses and releases a button action over one frame.
        /// </summary>
        public static void Press(string action)
        {
            InputDevice.SetButton(action, true);
            Engine.Frame();
            InputDevice.SetButton(action, false);
            Engine.Frame();
        }

        /// <summary>
        /// Opens the console with its key, types the text into its input line, submits it, and
        /// gives back what the console answered.
        /// </summary>
        public static string Console(string text)
        {
            ReflexCLI.UI.ReflexUIManager.LastReply = null;
            PressKey(KeyCode.BackQuote);
            InputDevice.Type(text);
            Engine.Frame();
            PressKey(KeyCode.Return);
            return ReflexCLI.UI.ReflexUIManager.LastReply ?? "(the console did not take the line)";
        }

        /// <summary>
        /// The first object of that name in the loaded scenes, active or not: its state, world
        /// position, rotation and local scale, and a light's intensity, an image's or text's alpha, a
        /// camera's field of view, a particle system's emission or whether a trail is emitting where
        /// it has one.
        /// </summary>
        public static string Describe(string name)
        {
            foreach (Transform node in UnityEngine.Object.FindObjectsOfType<Transform>(true))
            {
                if (node.name != name)
                {
                    continue;
                }
                string line = name + ": " + (node.gameObject.activeInHierarchy ? "active" : "inactive")
                    + ", position " + node.position + ", rotation " + node.eulerAngles.ToString("F1", CultureInfo.InvariantCulture) + ", scale " + node.localScale;
                Light light = node.GetComponent<Light>();
                Graphic graphic = node.GetComponent<Graphic>();
                Camera camera = node.GetComponent<Camera>();
                ParticleSystem particles = node.GetComponent<ParticleSystem>();
                TrailRenderer trail = node.GetComponent<TrailRenderer>();
                if (light != null)
                {
                    line += ", intensity " + light.intensity.ToString("0.00", CultureInfo.InvariantCulture);
                }
                if (graphic != null)
                {
                    line += ", alpha " + graphic.color.a.ToString("0.00", CultureInfo.InvariantCulture);
                }
                if (camera != null)
                {
                    line += ", field of view " + camera.fieldOfView.ToString("0.#", CultureInfo.InvariantCulture);
                }
                if (particles != null)
                {
                    line += ", emission " + (particles.emission.enabled ? "on " : "off ") + particles.emission.rateOverTime.constant.ToString("0.#", CultureInfo.InvariantCulture);
                }
                if (trail != null)
                {
                    line += ", trail " + (trail.emitting ? "emitting" : "off");
                }
                return line;
            }
            return "no object '" + name + "'";
        }

        /// <summary>
        /// Makes the keyboard, a gamepad or a Switch pad the last-used controller.
        /// </summary>
        public static void Controller(string kind)
        {
            Rewired.StandInDevices.LastActive = kind == "keyboard" ? Rewired.ControllerType.Keyboard : Rewired.ControllerType.Joystick;
            Rewired.StandInDevices.GamepadName = kind == "switch" ? "Nintendo Switch Pro Controller" : "Gamepad";
            Engine.Frame();
        }

        private static void PressKey(KeyCode key)
        {
            InputDevice.SetKey(key, true);
            Engine.Frame();
            InputDevice.SetKey(key, false);
            Engine.Frame();
        }

        private static float Seconds(string[] words, int index)
        {
            return words.Length > index ? Number(words[index]) : 0;
        }

        private static float Number(string word)
        {
            return float.Parse(word, CultureInfo.InvariantCulture);
        }
    }
}
