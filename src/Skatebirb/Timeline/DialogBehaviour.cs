/*
 * Per-clip data: the conversation name the dialog mixer starts once this clip becomes active.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Skatebirb.Managers;
using PixelCrushers.DialogueSystem;

namespace Skatebirb.Timeline
{
    [Serializable]
    public class DialogBehaviour : PlayableBehaviour
    {
        public string dialogName;
    }
}
