/*
 * Lists the two sources a UI pointer event can come from: mouse or touch.
 */
using UnityEngine;
using Rewired;

namespace Rewired.Integration.UnityUI {
    public enum PointerEventType {
        Mouse,
        Touch
    }
}
