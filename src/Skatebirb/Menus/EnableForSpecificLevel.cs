/*
 * Each frame, activates a target object only while LoadingManager.TargetScene equals a scene name
 * set in the inspector, and deactivates it otherwise.
 */
using UnityEngine;
using Skatebirb.Managers;

namespace Skatebirb.Menus
{
    public class EnableForSpecificLevel : MonoBehaviour
    {
        [SerializeField] public GameObject enableThis = null;
        [SerializeField] public string enableForLevel = null;

        // Update is called once per frame
        void Update()
        {
            // A missing target or an empty level name turns the component off entirely, and the
            // object's active state is then left unchanged.
            if(enableThis == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(enableForLevel))
            {
                return;
            }

            // Compares against activeSelf before calling SetActive, so the call happens only when
            // the state really changes.
            if (enableThis.activeSelf == false)
            {
                if(LoadingManager.TargetScene == enableForLevel)
                {
                    enableThis.SetActive(true);
                }
            }
            else
            {
                if (LoadingManager.TargetScene != enableForLevel)
                {
                    enableThis.SetActive(false);
                }
            }
        }
    }
}
