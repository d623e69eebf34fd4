using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Skatebirb.Managers;
using PixelCrushers.DialogueSystem;

namespace Skatebirb.Timeline
{
    public class DialogMixerBehaviour : PlayableBehaviour
    {
        /// <summary>
        /// Holds behaviour instances rather than names, so two clips with the same dialog name each
        /// start their own conversation.
        /// </summary>
        List<DialogBehaviour> havePlayedDialogs = new List<DialogBehaviour>();
        bool shouldPauseForDialog = false;

        PlayableGraph ourGraph;

        PlayableDirector ourDiretor = null;

        // make sure to evaluate which playabledirector is calling us so we can interact with it
        public override void OnPlayableCreate(Playable playable)
        {
            ourGraph = playable.GetGraph();

            // The resolver is the PlayableDirector only when a director built the graph; otherwise
            // this stays null and pausing below would throw.
            ourDiretor = ourGraph.GetResolver() as PlayableDirector;
        }

        public override void OnGraphStart(Playable playable)
        {
            // Clears per-run state so replaying the cutscene starts its conversations again.
            havePlayedDialogs.Clear();
            shouldPauseForDialog = false;
        }

        // CALLED DURING EDIT MODE OR RUNTIME
        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            int inputCount = playable.GetInputCount();

            bool allInputWeightsAreZero = true;

            // In edit mode the loop is skipped, so scrubbing the timeline never starts
            // conversations.
            if (!Application.isPlaying)
            {
                return;
            }

            for (int i = 0; i < inputCount; i++)
            {
                float inputWeight = playable.GetInputWeight(i);
                // Weights of 0.1 or less count as inactive, which also lets blended clip edges
                // count as the gap after a clip.
                if (inputWeight > 0.1f)
                {
                    // this input is the one execrue at the current time
                    // make sure it isn't already executed
                    allInputWeightsAreZero = false;

                    // The cast assumes every input comes from DialogAsset, which is the only clip
                    // type the track allows.
                    ScriptPlayable<DialogBehaviour> inputPlayable = (ScriptPlayable<DialogBehaviour>)playable.GetInput(i);
                    DialogBehaviour input = inputPlayable.GetBehaviour();

                    if (input != null && !string.IsNullOrEmpty(input.dialogName))
                    {
                        // activate the dialog
                        if (!havePlayedDialogs.Contains(input))
                        {
                            // run the dialog
                            DialogueManager.StartConversation(input.dialogName);

                            // mark the dialog as activated so we don't re-run it
                            havePlayedDialogs.Add(input);

                            // we have an active dialog, make sure we don't run anything once the others finish
                            shouldPauseForDialog = true;
                        }
                    }
                }
            }

            // The pause waits until no dialog clip is active, so the director stops after the clip
            // ends rather than at its start, and only if the conversation is still running then.
            if (allInputWeightsAreZero)
            {
                if (shouldPauseForDialog)
                {
                    shouldPauseForDialog = false;

                    // make sure everything else stops while we're displaying this dialog
                    if (DialogueManager.IsConversationActive)
                    {
                        // using the dialogue system
                        ourDiretor.Pause();

                        // make sure the mission manager and the cutscene system know we just stopped
                        MissionManager.ResumeCutsceneAfterDialog(ourDiretor);
                    }
                }
            }
        }
    }
}
