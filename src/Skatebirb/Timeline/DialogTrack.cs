/*
 * Timeline track that takes DialogAsset clips, binds to a MissionGiver, and mixes them with
 * DialogMixerBehaviour; building the mixer also relabels each clip with its dialog name.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Skatebirb.Timeline
{
    [TrackColor(0.85f, 0.0f, 1.0f)]
    [TrackClipType(typeof(DialogAsset))]
    [TrackBindingType(typeof(Skatebirb.Gameplay.MissionGiver))]
    public class DialogTrack : TrackAsset
    {
        public override Playable CreateTrackMixer ( PlayableGraph graph, GameObject go, int inputCount )
        {
            // update all clips to display the dialog as their name
            foreach ( TimelineClip clip in m_Clips )
            {
                DialogAsset theAsset = clip.asset as DialogAsset;

                if (theAsset != null && !string.IsNullOrEmpty(theAsset.dialogName))
                {
                    clip.displayName = theAsset.dialogName;
                }
                else
                {
                    // A clip whose asset is not a DialogAsset, or whose dialog name is empty, is
                    // labelled "(undefined)".
                    clip.displayName = "(undefined)";
                }
            }

            return ScriptPlayable<DialogMixerBehaviour>.Create(graph, inputCount);
        }
    }
}
