using UnityEngine;

using Skatebirb.Managers;

namespace Skatebirb.Menus
{
    public class EnableForGamepadOrKeyboard : MonoBehaviour
    {
        public GameObject enableForGamepad;
        public GameObject enableForKB;

        private void Update()
        {
            // Each target is only toggled when its state differs, which avoids calling SetActive
            // every frame. The keyboard set covers every non-joystick controller, mouse included.
            if (enableForGamepad != null)
            {
                if (RewiredManager.LastUsedControllerType == Rewired.ControllerType.Joystick)
                {
                    if (!enableForGamepad.activeSelf)
                    {
                        enableForGamepad.SetActive(true);
                    }
                }
                else
                {
                    if (enableForGamepad.activeSelf)
                    {
                        enableForGamepad.SetActive(false);
                    }
                }
            }

            if (enableForKB != null)
            {
                if (RewiredManager.LastUsedControllerType != Rewired.ControllerType.Joystick)
                {
                    if (!enableForKB.activeSelf)
                    {
                        enableForKB.SetActive(true);
                    }
                }
                else
                {
                    if (enableForKB.activeSelf)
                    {
                        enableForKB.SetActive(false);
                    }
                }
            }
        }
    }
}
