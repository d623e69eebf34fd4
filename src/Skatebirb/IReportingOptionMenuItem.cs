/*
 * Lets a menu option be given a target object and a message for when its value changes.
 */
using UnityEngine;

namespace Skatebirb
{
    public interface IReportingOptionMenuItem
    {
        public GameObject gameObject { get; }

        public void SetOptionChangedMessage(GameObject msgTarget, string msgToSend);
    }
}
