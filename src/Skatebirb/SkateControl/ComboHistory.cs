using System;
using System.Collections.Generic;
using Skatebirb.Gameplay;
using Skatebirb.Managers;
using UnityEngine;

namespace Skatebirb.SkateControl
{
    /// <summary>
    /// Ordered record of the current chain: trick entries and gap entries (theTrick null) in the
    /// order they happened. Empty means no chain is running.
    /// </summary>
    public class ComboHistory
    {
        private LinkedList<ComboEntry> curComboHistory = new LinkedList<ComboEntry>();
        private ISkateboardGateway ourSkateboard;
        private bool shouldUpdateScore = false;
        public LinkedList<ComboEntry> CurComboHistory => curComboHistory;
        public bool ShouldUpdateScore
        {
            get
            {
                // An empty chain never asks for a score update, even if the flag was left set by a
                // clear that carried nothing over.
                if (curComboHistory.Count <= 0)
                {
                    return false;
                }

                return shouldUpdateScore;
            }
        }
        
        public ComboHistory(ISkateboardGateway attachedToSkateboard)
        {
            ourSkateboard = attachedToSkateboard;
        }
        
        public void ScoreHasbeenUpdated()
        {
            shouldUpdateScore = false;
        }
        
        public bool IsMidCombo()
        {
            return curComboHistory.Count > 0;
        }

        public void AddTrick(Trick newTrick, int initialTwist = 0)
        {
            // Comparison is by name, but the loop below compares by reference, so only the same
            // Trick instance counts as an existing Screm.
            if (newTrick.Name == "Screm")
            {
                //Screm can only be twisted. If current tip midcombo is already screm, cancel. Else allow the add to be placed after it so it can be twisted like other held trick
                for (LinkedListNode<ComboEntry> FindPrevTrick = curComboHistory.Last; FindPrevTrick != null; FindPrevTrick = FindPrevTrick.Previous)
                {
                    //Entries without a trick (gaps) are skipped
                    if (FindPrevTrick.Value.theTrick != null)
                    {
                        if (FindPrevTrick.Value.theTrick == newTrick)
                        {
                            //Latest trick is already screm, so don't add another one
                            return;
                        }
                        else
                        {
                            //Last trick of the combo isnt a screm, so place one after it so it can be twisted
                            break;
                        }
                    }
                }
            }
            
            ComboEntry newComboEntry = new ComboEntry()
            {
                theTrick = newTrick,
                twistDegrees = initialTwist
            };
                
            curComboHistory.AddLast(newComboEntry);
            shouldUpdateScore = true;
        }

        /// <summary>
        /// Adds twist to last trick if last trick was a hold, otherwise adds a new twist entry
        /// </summary>
        /// <param name="twistDegrees"></param>
        public void AddTwist(int twistDegrees)
        {
            LinkedListNode<ComboEntry> lastTrick = curComboHistory.Last;
            // Walks back past gaps to the newest trick entry. Only that one trick is looked at;
            // any trick that cannot be held stops the search.
            for (; lastTrick != null; lastTrick = lastTrick.Previous)
            {
                if (lastTrick.Value.theTrick != null)
                {
                    //Can find prev trick
                    if (lastTrick.Value.theTrick.CanBeHeld)
                    {
                        //Found trick that can be held, so break with current lastTrick pointer
                        break;
                    }
                    else
                    {
                        //Hit last trick but it cant be held. Cancel finding prev trick
                        lastTrick = null;
                        break;
                    } 
                }
            }

            if (lastTrick == null)
            {
                //We know the combo is either empty or last trick cant be held (so we can't twist). Either way just add the twist by itself
                AddTrick(ourSkateboard.Trick.GetTrickDefinition("Twist"), twistDegrees);
                return;
            }
            
            //If we made it to here, we can try to find the twistable trick in the combo chain and alter it.
            //UpdateLatestTrick does this, BUT this was implemented alter than I wanted, where it finds trick within combo chain with a specific trick def
            //We'll call that function with this latest trick def (which is able to be held, since we broke out of the loop only if we hit a hold-able trick) so just the latest trick will be the one updated
            UpdateLatestTrick(lastTrick.Value.theTrick, 0, twistDegrees);
        }

        public void UpdateLatestTrick(Trick updatingTrick, float heldTime = 0, int twistDegrees = 0)
        {
            if (curComboHistory.Count == 0)
            {
                return;
            }

            LinkedListNode<ComboEntry> FindPrevTrick = curComboHistory.Last;

            // Stops on the newest entry holding updatingTrick, skipping gaps. Any other trick met
            // first means the held trick is no longer the latest, so nothing changes.
            for (; 
                FindPrevTrick != null && FindPrevTrick.Value.theTrick != updatingTrick; 
                FindPrevTrick = FindPrevTrick.Previous)
            {
                //Dont need to check if its null since we already made sure that combo history wasnt empty
                if (FindPrevTrick.Value.theTrick != null)
                {
                    //Hit a different trick before the one being updated, so there is nothing to update
                    FindPrevTrick = null;
                    break;
                }
            }

            if (FindPrevTrick != null)
            {
                // Max keeps values from only growing: a later call with the default 0, or a
                // smaller twist such as 90 after 180, leaves the stored value as is.
                FindPrevTrick.Value.heldTime = Mathf.Max(heldTime, FindPrevTrick.Value.heldTime);
                FindPrevTrick.Value.twistDegrees = Mathf.Max(twistDegrees, FindPrevTrick.Value.twistDegrees);
                shouldUpdateScore = true;
            }
        }
        
        public void AddGap(MissionManager.GapGateSequence newGap)
        {
            ComboEntry newComboEntry = new ComboEntry()
            {
                theGap = newGap
            };
            
            curComboHistory.AddLast(newComboEntry);
            shouldUpdateScore = true;
        }
        
        public void ClearComboHistory()
        {
            if (curComboHistory.Count > 0)
            {
                //Check last trick in combo to see if its a hold. If it is still holding it, we keep that in the next combo
                ComboEntry lastTrickInCombo = curComboHistory.Last.Value;
                
                curComboHistory.Clear();
                
                if (lastTrickInCombo.theTrick != null)
                {
                    // A carried entry is the same object, so its heldTime, twistDegrees and stored
                    // score continue into the next chain rather than restarting.
                    if (lastTrickInCombo.theTrick.CanBeHeld && ourSkateboard.Trick.IsPlayingHeldTrick())
                    {
                        //We finished by holding a trick, keep looping that held trick between combos
                        curComboHistory.AddLast(lastTrickInCombo);
                    }
                    else if (lastTrickInCombo.theTrick.RequiredElement == TrickableElement.Grindable && ourSkateboard.Trick.IsPlayingGrind())
                    {
                        //We finished combo while still grinding, carry the grind over
                        curComboHistory.AddLast(lastTrickInCombo);
                    }
                    else if (lastTrickInCombo.theTrick.RequiredElement == TrickableElement.Lippable && ourSkateboard.Trick.IsPlayingLip())
                    {
                        //We finished combo while still lipping, carry the lip over
                        curComboHistory.AddLast(lastTrickInCombo);
                    }
                    else if (lastTrickInCombo.theTrick.RequiredElement == TrickableElement.Manualing && ourSkateboard.Trick.IsPlayingManual())
                    {
                        //We finished combo while still manualing, carry the manual over
                        curComboHistory.AddLast(lastTrickInCombo);
                    }
                }

                // Set even when nothing was carried; ShouldUpdateScore still reports false then,
                // since the chain is empty.
                shouldUpdateScore = true;
            }
        }
        
        /// <summary>
        /// Holds either a trick or a gap. Code above tells them apart by theTrick being null.
        /// </summary>
        public class ComboEntry
        {
            public Trick theTrick = null;
            public MissionManager.GapGateSequence theGap = null;
            public float heldTime = 0;
            public int twistDegrees = 0;
            
            /// <summary>
            /// Per-entry score results kept between recalculations; this class never writes them.
            /// </summary>
            public int lastCalculatedScore = 0;
            public float lastCalculatedDecay = 0;
            
        }
    }
}
