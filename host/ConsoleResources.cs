using ReflexCLI.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The console's two resources, as the engine's resource files would hold them: the canvas
    /// (console closed; an output log and an input line under it) and an event system.
    /// </summary>
    public static class ConsoleResources
    {
        public static void Register()
        {
            Engine.RegisterResource("ReflexConsoleCanvas", BuildCanvas);
            Engine.RegisterResource("ReflexConsoleEventSystem", () =>
            {
                GameObject eventSystem = Engine.NewPrefab("ReflexConsoleEventSystem");
                eventSystem.AddComponent<EventSystem>();
                return eventSystem;
            });
        }

        static Object BuildCanvas()
        {
            GameObject canvas = Engine.NewPrefab("ReflexConsoleCanvas");
            canvas.AddComponent<Canvas>();
            GameObject console = Child("Console", canvas);
            Text output = Child("Output", console).AddComponent<Text>();
            Text input = Child("Input", console).AddComponent<Text>();

            ReflexUIManager manager = canvas.AddComponent<ReflexUIManager>();
            ReflexTextInputHandler handler = canvas.AddComponent<ReflexTextInputHandler>();
            // The manager and the input handler hold references to each other, so both are wired
            // here before the canvas is handed out.
            manager.Set("consoleRoot", console).Set("outputText", output).Set("inputHandler", handler);
            handler.Set("inputText", input).Set("uiManager", manager);
            // The console starts closed; only the Output and Input objects are hidden with it,
            // while the canvas and its manager stay active.
            console.SetActive(false);
            return canvas;
        }

        static GameObject Child(string name, GameObject parent)
        {
            GameObject child = Engine.NewPrefab(name);
            // worldPositionStays false keeps the child's own local transform instead of offsetting
            // it to keep its old world placement.
            child.transform.SetParent(parent.transform, false);
            return child;
        }
    }
}
