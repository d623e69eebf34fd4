/*
 * After the first scene loads, Unity calls CreateUI, which instantiates the ReflexConsoleCanvas
 * prefab from Resources and keeps it across scene loads. It also ensures an EventSystem exists,
 * now for the active scene and again after every active-scene change, by instantiating the
 * ReflexConsoleEventSystem prefab whenever EventSystem.current is unset.
 */
using System;
using ReflexCLI;
using ReflexCLI.Attributes;
using ReflexCLI.UI;
using UnityEngine;

using Application = UnityEngine.Application;
using Time = UnityEngine.Time;
using Object = UnityEngine.Object;

using UnityEngine.SceneManagement;
using UnityEngine.Events;

namespace ReflexCLI.UI
{
    internal class BootStrap
    {
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        static void CreateUI()
        {
            Object obj = null;
            if (!obj)
            {
                obj = (Instantiate("ReflexConsoleCanvas"));
            }
            // The helper returns null when the resource cannot be loaded, so DontDestroyOnLoad is
            // called only on a real instance.
            if (obj)
                Object.DontDestroyOnLoad(obj);

            //Create the eventsystem if one isn't in the scene.

            var scene = SceneManager.GetActiveScene();
            CreateEventSystemIfNeeded(scene, scene);
            // The handler's two Scene parameters match the activeSceneChanged signature; both are
            // ignored, since only EventSystem.current is checked.
            SceneManager.activeSceneChanged += CreateEventSystemIfNeeded;
        }

        static void CreateEventSystemIfNeeded(Scene a, Scene b)
        {
            if (!UnityEngine.EventSystems.EventSystem.current)
            {
                Instantiate("ReflexConsoleEventSystem");
            }
        }

        static Object Instantiate(string resourceName)
        {
            Object obj = Resources.Load(resourceName);

            if (obj)
            {
                Object obj0 = Object.Instantiate(obj);
                if (obj0)
                {
                    // Renaming drops the "(Clone)" suffix Unity appends, so the instance carries
                    // the resource name.
                    obj0.name = resourceName;
                }

                return obj0;
            }

            return null;
        }
    }
}
