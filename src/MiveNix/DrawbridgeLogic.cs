using UnityEngine;
using SimpleJSON;
using Skatebirb.Util;
using Skatebirb;

namespace MiveNix
{
    /// <summary>
    /// Reveals or hides bridgePieces one at a time, one step every TimePerBridgeUpdate seconds,
    /// with direction chosen from one or two switches.
    /// </summary>
    public class DrawbridgeLogic : SwitchLogic
    {
        public Switch leftSwitch;
        public Switch rightSwitch;

        public GameObject[] bridgePieces;

        private float timeToBridgeUpdate;
        private const float TimePerBridgeUpdate = .2f;
        private bool shouldDeployToLeft;
        private bool shouldHide;

        // members for avoiding unnecessary deploy calls.
        // i.e. don't deploy if we're already mostly fully deployed,
        // and we haven't requested a flip.
        private bool isFullyDeployedVis;
        private bool isFullyDeployedInvis;

        public override void OnSpawned()
        {
            base.OnSpawned();
        }
        public override void OnDespawned()
        {
            base.OnDespawned();
        }

        public override void Awake()
        {
            base.Awake();
        }

        public override void Update()
        {
            base.Update();


            // Counts down the step delay; while it is above zero no switch state is read and no
            // piece changes.
            if(timeToBridgeUpdate > 0f)
            {
                timeToBridgeUpdate -= Time.deltaTime;
                if(timeToBridgeUpdate <= 0f)
                {
                    timeToBridgeUpdate = 0f;
                }
            }
            if(timeToBridgeUpdate > 0f)
            {
                // exit early - bridging is playing out
                return;
            }

            if (leftSwitch != null)
            {
                if(rightSwitch != null)
                {
                    // orient so left is tied to the left side
                    if(leftSwitch.SwitchState == false && rightSwitch.SwitchState == true)
                    {
                        // updated state
                        shouldDeployToLeft = true;
                        shouldHide = true;
                    }
                    else if(leftSwitch.SwitchState == true && rightSwitch.SwitchState == false)
                    {
                        // updated state
                        shouldDeployToLeft = false;
                        shouldHide = true;

                    }
                    else
                    {
                        // retrigger only if current state is Deployed.
                        if(shouldHide && shouldHide != !leftSwitch.SwitchState)
                        {
                            shouldDeployToLeft = !shouldDeployToLeft;
                        }

                        // Both on gives shouldHide false; both off gives true.
                        shouldHide = !leftSwitch.SwitchState;

                    }
                }
                else
                {
                    if(leftSwitch.SwitchState == false)
                    {
                        shouldDeployToLeft = false;
                        shouldHide = true;
                    }
                    else // on
                    {
                        shouldDeployToLeft = true;
                        shouldHide = false;
                    }
                }
            }
            else
            {
                if(rightSwitch != null)
                {
                    if(rightSwitch.SwitchState == false)
                    {
                        shouldDeployToLeft = true;
                        shouldHide = true;
                    }
                    else // on
                    {
                        shouldDeployToLeft = false;
                        shouldHide = false;
                    }
                }
                else
                {
                    // With no switches the bridge builds right to left, with shouldHide false.
                    shouldDeployToLeft = false;
                    shouldHide = false;
                }
            }




            if(shouldDeployToLeft == true)
            {
                DeployLeftToRight(shouldHide);
            }
            else
            {
                DeployRightToLeft(shouldHide);
            }

        }


        /// <summary>
        /// shouldHideBlocks is passed straight to SetActive, so a true value turns pieces on and
        /// false turns them off.
        /// </summary>
        private void DeployLeftToRight(bool shouldHideBlocks)
        {
            // Skips the scan once a full pass found nothing left to change for this target; the
            // flags are set optimistically here and cleared below if a piece still had to change.
            if((isFullyDeployedVis && !shouldHideBlocks) || (isFullyDeployedInvis && shouldHideBlocks))
            {
                // no update needed.
                return;
            }
            else
            {
                // update state vars.
                isFullyDeployedVis = !shouldHideBlocks;
                isFullyDeployedInvis = shouldHideBlocks;
            }

            // we'll update at least 1 block.
            // for each block in order, check to see if it's already updated.
            int leftBlockCount = bridgePieces.Length;
            // deploying left (offset 0) to right (bridgePieces.Length)
            for(int i = 0; i < leftBlockCount; ++i)
            {
                // Changes only the first piece not yet in the target state, then arms the timer;
                // with 5 pieces at 0.2 s each a full change takes about one second.
                if(bridgePieces[i].activeSelf != shouldHideBlocks)
                {
                    // change
                    bridgePieces[i].SetActive(shouldHideBlocks);
                    timeToBridgeUpdate = TimePerBridgeUpdate;
                    isFullyDeployedVis = false;
                    isFullyDeployedInvis = false;

                    // break once we've updated our first non-updated object.
                    // we'll trigger the rest over time.
                    break;
                }
                
            }
        }

        private void DeployRightToLeft(bool shouldHideBlocks)
        {
            if((isFullyDeployedVis && !shouldHideBlocks) || (isFullyDeployedInvis && shouldHideBlocks))
            {
                // no update needed.
                return;
            }
            else
            {
                // update state vars.
                isFullyDeployedVis = !shouldHideBlocks;
                isFullyDeployedInvis = shouldHideBlocks;
            }

            // we'll update at least 1 block.
            // for each block in order, check to see if it's already updated.
            int leftBlockCount = bridgePieces.Length;
            // deploying right (bridgePieces.Length) to left (offset 0)
            for(int i = leftBlockCount - 1; i > -1; --i)
            {
                if(bridgePieces[i].activeSelf != shouldHideBlocks)
                {
                    // change
                    bridgePieces[i].SetActive(shouldHideBlocks);
                    timeToBridgeUpdate = TimePerBridgeUpdate;
                    isFullyDeployedVis = false;
                    isFullyDeployedInvis = false;

                    // break once we've updated our first non-updated object.
                    // we'll trigger the rest over time.
                    break;
                }
                
            }
        }
    }
}
