/*
 * Timeline clip asset carrying a dialog name; when the graph is built, it creates a
 * DialogBehaviour playable and copies that name into it for the mixer to read.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Skatebirb.Timeline
{
    [Serializable]
    public class DialogAsset : PlayableAsset
    {
        public string dialogName;

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            var playable = ScriptPlayable<DialogBehaviour>.Create(graph);

            playable.GetBehaviour().dialogName = dialogName;
            
            return playable;
        }
    }
}
