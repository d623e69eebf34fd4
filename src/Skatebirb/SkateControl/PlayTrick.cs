/*
 * Runs one skateboard trick at a time: Play looks a trick up by name, checks air state and any
 * grindable or lippable element, then starts coroutines on the board gateway, either one per
 * TrickKey or a single grind, lip or manual loop. Each loop ends in its finished callback, which
 * clears playingTrick and usually starts CorrectAfterTrick, a short recovery that raises
 * OnTrickEnded, snaps the board's rotation and calls PlayFinishedCallback. The coroutines share
 * fields: playingTrick and the Coroutine handles mark what is live, and leftElementAt, refreshed
 * every grind or lip step, delays the next element trick. Stop, ForceStop and HitSomething end
 * tricks from outside.
 */
using Skatebirb.Gameplay;
using Skatebirb.Managers;
using Skatebirb.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Skatebirb.SkateControl
{
    /// <summary>
    /// Has no base class; all timing comes from coroutines started through ourSkateboard.StartAsync
    /// and stopped through StopAsync, and every timestamp uses Time.timeSinceLevelLoad.
    /// </summary>
    public class PlayTrick
    {
        /// <summary>
        /// Board gateway that supplies the rigidbody, movement, rider, combo and coroutine hosting;
        /// set once in the constructor.
        /// </summary>
        private ISkateboardGateway ourSkateboard;

        /// <summary>
        /// Grind catch-up: extra chase speed lerps from 0.25 to 0.5 units/s as the board's distance
        /// from its target grows to 2 units, and turn rate lerps from 70 to 720 degrees/s as its
        /// angle to the target rotation grows to 120 degrees.
        /// </summary>
        const float GrindCatchupSpeedMin = 0.25f;
        const float GrindCatchupSpeedMax = 0.5f;
        const float GrindCatchupSpeedDis = 2.0f;
        const float GrindCatchupSpinMin = 70.0f;
        const float GrindCatchupSpinMax = 720.0f;
        const float GrindCatchupSpinDeg = 120.0f;
        /// <summary>
        /// Per-step grind speed change, scaled by how steeply the grind runs; see the slope code in
        /// PlayGrind.
        /// </summary>
        const float GrindSpeedChangeForAngledBoard = 0.1f;
        const float GrindSpeedLossCutoff = 14.0f;
        /// <summary>
        /// Above 10 units/s the uphill slowdown fades to nothing over this many units of speed, so
        /// it is gone at 14.
        /// </summary>
        const float GrindSpeedFalloff = 4.0f;
        /// <summary>
        /// GrindToSpeedMax caps grind speed; GrindFromSpeedMin is the floor applied when a grind
        /// starts outside the regrind window.
        /// </summary>
        const float GrindToSpeedMax = 15.0f;
        const float GrindFromSpeedMin = 6.0f;
        /// <summary>
        /// Added to the landing or current speed when a grind starts outside the regrind window.
        /// </summary>
        const float GrindInitialPushAccel = 1.0f;
        /// <summary>
        /// Slope dot at or below which the flat-grind slowdown applies; PlayGrind also compares the
        /// board's distance from the rail against it before deciding which side the board is on.
        /// </summary>
        const float GrindSpeedLossDotCutoff = 0.05f;
        /// <summary>
        /// Flat grinds start losing speed this many seconds after the trick starts, at
        /// GrindSpeedLossRate units per second.
        /// </summary>
        const float GrindSpeedLossDelay = 1.0f;
        const float GrindSpeedLossRate = 1.0f;
        /// <summary>
        /// GrindFinishedCallback skips the recovery rotation when the exit direction's dot with
        /// world up has magnitude at or above this, as on steep rails.
        /// </summary>
        const float GrindPostCorrectionCutoff = 0.8f;
        /// <summary>
        /// Largest balance tilt in degrees, reached at either end of the balance range.
        /// </summary>
        const float GrindBalanceTilt = 15.0f;

        /// <summary>
        /// Fixed grind speed on transfer rails, which skip the slope and flat-speed logic.
        /// </summary>
        const float TransferGrindSpeed = 10.0f;

        /// <summary>
        /// Lip catch-up: chase speed lerps from 4 to 10 units/s over 0.5 units of distance, and
        /// turn rate from 300 to 700 degrees/s over 30 degrees.
        /// </summary>
        const float LipCatchupSpeedMin = 4.0f;
        const float LipCatchupSpeedMax = 10.0f;
        const float LipCatchupSpeedDis = 0.5f;
        const float LipCatchupSpinMin = 300.0f;
        const float LipCatchupSpinMax = 700.0f;
        const float LipCatchupSpinDeg = 30.0f;
        const float LipBalanceTilt = 15.0f;

        const float TrickCorrectionTime = 0.45f;

        /// <summary>
        /// Seconds after leaving a grind or lip during which PossibleToPlay refuses new element
        /// tricks and WasJustOnElement stays true.
        /// </summary>
        const float BetweenTrickElementsDelay = 0.2f;
        /// <summary>
        /// Landing on an element this soon after leaving one resumes balancing instead of starting
        /// it, and for grinds also keeps the current target speed.
        /// </summary>
        const float WasAlreadyGrindingWindow = 2.0f;
        const float WasAlreadyLippingWindow = 1.0f;
        const float WasAlreadyManuallingWindow = 2.0f;

        /// <summary>
        /// Upward velocity added when a grind lets go: a small pop normally, a larger ollie when
        /// one was requested, with the heading turned by up to PostGrindOllieAngle degrees.
        /// </summary>
        const float PostGrindPop = 1.25f;
        const float PostGrindOllie = 3.5f;
        const float PostGrindOllieAngle = 25.0f;

        const float PostLipForward = 1.25f;
        const float PostLipOllie = 3.5f;

        /// <summary>
        /// Foot placements for the rider; reset to Invalid in Play and filled in by keys or balance
        /// blocks, and the public getters hide them while no trick plays.
        /// </summary>
        private FootPositions rearFootPosition = FootPositions.Invalid;
        private FootPositions frontFootPosition = FootPositions.Invalid;
        /// <summary>
        /// Most recently started trick; unlike playingTrick it survives the trick's end, so the
        /// LastTrickWas queries and OnTrickEnded use it.
        /// </summary>
        private Trick lastPlayedTrick = null;
        /// <summary>
        /// Board axes read once CorrectAfterTrick has rotated the board.
        /// </summary>
        private Vector3 lastCorrectedToForward;
        private Vector3 lastCorrectedToUp;
        private Vector3 lastCorrectedToRight;
        /// <summary>
        /// Non-null from Play until a finished callback, Stop or PlayFinishedCallback clears it;
        /// recovery runs with it already null.
        /// </summary>
        private Trick playingTrick = null; // only one trick can play at a time
        /// <summary>
        /// Copied from the trick in Play and not cleared at the end, so TrickForcesUpright still
        /// reports the last trick's value during recovery.
        /// </summary>
        private bool playingTrickForcesUpright;
        private bool playingTrickForcesForward;
        /// <summary>
        /// Start time of the current trick; PlayGrind measures its flat-speed-loss delay from this.
        /// </summary>
        private float trickStartedAt;
        /// <summary>
        /// Element chosen in Play; PlayGrind moves it along connected pieces, and
        /// PlayFinishedCallback nulls it, which also ends the grind loop. lippingWithTrick is only
        /// reset at the next Play.
        /// </summary>
        private IGrindableElement grindingWithTrick = null;
        private ILippableElement lippingWithTrick = null;

        // for grinding
        private GrindableElementProgression grindableProgression;
        /// <summary>
        /// grindOllie is a one-shot request that makes the grind loop let go;
        /// isPreparingToGrindOllie turns a plain rail end into an ollie. The setters snap
        /// grindOllieDir to -1, 0 or 1.
        /// </summary>
        private bool grindOllie = false;
        private bool isPreparingToGrindOllie = false;
        private float grindOllieDir = 0f;
        /// <summary>
        /// Current scalar speed along the rail in units per second; PlayLip's chase speed adds it
        /// too.
        /// </summary>
        private float grindableSpeed;
        private int keyLeftCount = 0;
        /// <summary>
        /// Set by the grind loop when it lets go of the element; the loop only breaks on it at its
        /// next pass, one fixed step later.
        /// </summary>
        private bool weLeftElement = false;
        /// <summary>
        /// Captured in Play; PlayGrind picks its direction of travel from entryVelocity, and
        /// TrickKeyFinishedCallback compares entryForward, signed by ForwardScalar, with the exit
        /// forward to detect a switch.
        /// </summary>
        private Vector3 entryVelocity;
        private Vector3 entryForward;
        /// <summary>
        /// Time of the last grind or lip step, written every fixed step while on an element.
        /// </summary>
        private float leftElementAt;
        private float lastManualAt;

        /// <summary>
        /// Set by CancelHeldTricks and reset by Play; ends held-key loops and held manuals at their
        /// next step.
        /// </summary>
        private bool cancelAnyHeldTrick;
        /// <summary>
        /// True while a held key has finished its forces and waits for cancelAnyHeldTrick.
        /// </summary>
        private bool heldTrickLooping = false;
        private Vector3 heldTwistUp;
        private Vector3 heldTwistForward;

        /// <summary>
        /// Copied from each key's BlockTwist and BailOnHit as that key starts, so with several keys
        /// the last one started decides.
        /// </summary>
        private bool playingTrickKeyBlocksTwist;
        private bool playingTrickKeyBailOnHit;
        /// <summary>
        /// One coroutine per running TrickKey; TrickKeyFinishedCallback waits until this is empty,
        /// and Dictionary.Add throws if a trick lists the same key twice.
        /// </summary>
        private Dictionary<TrickKey, Coroutine> playingTrickKeys;
        /// <summary>
        /// Handles of the grind, lip, manual and recovery coroutines; each is nulled before its
        /// finished callback runs, because those callbacks return early while it is set.
        /// </summary>
        private Coroutine playingGrind;
        private Coroutine playingLip;
        private Coroutine playingManual;
        private Coroutine playingRecovery;

        /// <summary>
        /// The category getters check in a fixed order, so name matches on ollie and screm win over
        /// element type and Flip is the fallback.
        /// </summary>
        public enum TrickCategory
        {
            Screm,
            Ollie,
            Grab,
            Grind,
            Lip,
            Manual,
            Flip,
            /// <summary>
            /// NumTypes equals the count of the seven real categories above it; Invalid follows it.
            /// </summary>
            NumTypes,
            Invalid
        }

        /// <summary>
        /// Raised with lastPlayedTrick when CorrectAfterTrick starts and when a manual finishes;
        /// endings that do neither, such as steep grind exits, ForceHardStop or a bail, do not
        /// raise it.
        /// </summary>
        public delegate void TrickEndedAction(Trick trick);
        public event TrickEndedAction OnTrickEnded;

        /// <summary>
        /// Sound group played alongside a key's sound when a fan zone is active and the key pushes
        /// vertically.
        /// </summary>
        const string sound_fanboost = "fan boost";

        public PlayTrick(ISkateboardGateway attachedToSkateboard)
        {
            this.ourSkateboard = attachedToSkateboard;

            // Holds the running key coroutines; emptied by Stop and shrunk by StopKey.
            playingTrickKeys = new Dictionary<TrickKey, Coroutine>();
        }

        public FootPositions RearFootPosition
        {
            get
            {
                if (!IsPlayingTrick())
                {
                    return FootPositions.Invalid;
                }

                return rearFootPosition;
            }
        }

        public FootPositions FrontFootPosition
        {
            get
            {
                if (!IsPlayingTrick())
                {
                    return FootPositions.Invalid;
                }

                return frontFootPosition;
            }
        }

        public IGrindableElement GrindingWithTrick
        {
            get { return grindingWithTrick; }
        }

        public ILippableElement LippingWithTrick
        {
            get { return lippingWithTrick; }
        }

        /// <summary>
        /// True for 0.2 s after the last grind or lip step, boundary included: leftElementAt 5.0
        /// gives true through 5.2.
        /// </summary>
        public bool WasJustOnElement
        {
            get { return (leftElementAt + BetweenTrickElementsDelay) >= Time.timeSinceLevelLoad; }
        }

        /// <summary>
        /// Busy also covers the recovery step, when playingTrick is already null.
        /// </summary>
        public bool IsBusy()
        {
            if (IsPlayingTrick())
            {
                return true;
            }

            if (IsRecovering())
            {
                return true;
            }

            return false;
        }

        public bool IsPlayingTrick()
        {
            return (playingTrick != null);
        }

        public bool IsPlayingHeldTrick()
        {
            if (playingTrick == null)
            {
                return false;
            }

            return playingTrick.CanBeHeld;
        }

        /// <summary>
        /// Case-insensitive substring test, so any trick whose name contains "ollie" counts.
        /// </summary>
        public bool IsPlayingOllie()
        {
            if (playingTrick == null)
            {
                return false;
            }

            return (playingTrick.Name.ToLowerInvariant().Contains("ollie"));
        }

        public bool IsPlayingScrem()
        {
            if (playingTrick == null)
            {
                return false;
            }

            return (playingTrick.Name.ToLowerInvariant().Contains("screm"));
        }

        /// <summary>
        /// Needs both a trick and a live grind coroutine; ForceStop reads this before Stop clears
        /// the handle.
        /// </summary>
        public bool IsPlayingGrind()
        {
            if (playingTrick == null)
            {
                return false;
            }

            return (playingGrind != null);
        }

        /// <summary>
        /// Transfer grinds differ: no ollie out, fixed speed, and the chain is destroyed at its
        /// end.
        /// </summary>
        public bool IsPlayingTransfer()
        {
            if (IsPlayingGrind())
            {
                if (grindingWithTrick.GrindableType == GrindableTypes.Transfer)
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsPlayingLip()
        {
            if (playingTrick == null)
            {
                return false;
            }

            return (playingLip != null);
        }

        public bool IsPlayingManual()
        {
            if (playingTrick == null)
            {
                return false;
            }

            return (playingManual != null);
        }

        /// <summary>
        /// Whole-name, case-insensitive comparison; specificTrick must be non-null.
        /// </summary>
        public bool IsPlaying(string specificTrick)
        {
            if (playingTrick == null || playingTrick.Name == null)
            {
                return false;
            }

            return (playingTrick.Name.ToLowerInvariant() == specificTrick.ToLowerInvariant());
        }

        /// <summary>
        /// The LastTrickWas helpers test the given trick, or lastPlayedTrick when none is given,
        /// and return false if neither exists.
        /// </summary>
        public bool LastTrickWasHeld(Trick checkThisTrick = null)
        {
            if (checkThisTrick == null)
            {
                checkThisTrick = lastPlayedTrick;
            }

            if (checkThisTrick == null)
            {
                return false;
            }

            return checkThisTrick.CanBeHeld;
        }

        public bool LastTrickWasOllie(Trick checkThisTrick = null)
        {
            if (checkThisTrick == null)
            {
                checkThisTrick = lastPlayedTrick;
            }

            if (checkThisTrick == null)
            {
                return false;
            }

            return (checkThisTrick.Name.ToLowerInvariant().Contains("ollie"));
        }

        public bool LastTrickWasScrem(Trick checkThisTrick = null)
        {
            if (checkThisTrick == null)
            {
                checkThisTrick = lastPlayedTrick;
            }

            if (checkThisTrick == null)
            {
                return false;
            }

            return (checkThisTrick.Name.ToLowerInvariant().Contains("screm"));
        }

        public bool LastTrickWasLip(Trick checkThisTrick = null)
        {
            if (checkThisTrick == null)
            {
                checkThisTrick = lastPlayedTrick;
            }

            if (checkThisTrick == null)
            {
                return false;
            }

            // Lip, grind and manual are decided by the trick's required element, not by which
            // coroutine ran.
            if (checkThisTrick.RequiredElement == TrickableElement.Lippable)
            {
                return true;
            }

            return false;
        }

        public bool LastTrickWasGrind(Trick checkThisTrick = null)
        {
            if (checkThisTrick == null)
            {
                checkThisTrick = lastPlayedTrick;
            }

            if (checkThisTrick == null)
            {
                return false;
            }

            if (checkThisTrick.RequiredElement == TrickableElement.Grindable)
            {
                return true;
            }

            return false;
        }

        public bool LastTrickWasManual(Trick checkThisTrick = null)
        {
            if (checkThisTrick == null)
            {
                checkThisTrick = lastPlayedTrick;
            }

            if (checkThisTrick == null)
            {
                return false;
            }

            if (checkThisTrick.RequiredElement == TrickableElement.Manualing)
            {
                return true;
            }

            return false;
        }

        public bool LastTrickWas(string trickName, Trick checkThisTrick = null)
        {
            if (checkThisTrick == null)
            {
                checkThisTrick = lastPlayedTrick;
            }

            if (checkThisTrick == null || checkThisTrick.Name == null)
            {
                return false;
            }

            return (checkThisTrick.Name.ToLowerInvariant() == trickName.ToLowerInvariant());
        }

        /// <summary>
        /// Ollie and screm are matched by name first, so a grind trick whose name contains "ollie"
        /// reports Ollie; whatever is left and cannot be held is Flip.
        /// </summary>
        public TrickCategory GetLastTrickCategory(Trick checkThisTrick = null)
        {
            if (checkThisTrick == null)
            {
                checkThisTrick = lastPlayedTrick;
            }

            if (checkThisTrick == null)
            {
                return TrickCategory.Invalid;
            }

            if (LastTrickWasOllie(checkThisTrick)) { return TrickCategory.Ollie; }
            if (LastTrickWasScrem(checkThisTrick)) { return TrickCategory.Screm; }
            if (LastTrickWasLip(checkThisTrick)) { return TrickCategory.Lip; }
            if (LastTrickWasGrind(checkThisTrick)) { return TrickCategory.Grind; }
            if (LastTrickWasManual(checkThisTrick)) { return TrickCategory.Manual; }
            if (LastTrickWasHeld(checkThisTrick)) { return TrickCategory.Grab; }
            return TrickCategory.Flip;
        }

        /// <summary>
        /// Unlike GetLastTrickCategory, lip, grind and manual come from which coroutine is live,
        /// not from the trick's required element.
        /// </summary>
        public TrickCategory GetPlayingTrickCategory()
        {
            if (!IsPlayingTrick())
            {
                return TrickCategory.Invalid;
            }

            if (IsPlayingOllie()) { return TrickCategory.Ollie; }
            if (IsPlayingScrem()) { return TrickCategory.Screm; }
            if (IsPlayingLip()) { return TrickCategory.Lip; }
            if (IsPlayingGrind()) { return TrickCategory.Grind; }
            if (IsPlayingManual()) { return TrickCategory.Manual; }
            if (IsPlayingHeldTrick()) { return TrickCategory.Grab; }
            return TrickCategory.Flip;
        }

        /// <summary>
        /// Values from the last completed recovery; zero vectors until one has run.
        /// </summary>
        public void GetLastCorrectedTo(out Vector3 lastForward, out Vector3 lastUp, out Vector3 lastRight)
        {
            lastForward = lastCorrectedToForward;
            lastUp = lastCorrectedToUp;
            lastRight = lastCorrectedToRight;
        }

        public Vector3 GetLastCorrectedToUp()
        {
            return lastCorrectedToUp;
        }

        /// <summary>
        /// Grinds and lips always block twisting. A held trick whose key does not block twist
        /// blocks only until its forces finish and the hold loop starts; otherwise the running
        /// key's BlockTwist flag decides.
        /// </summary>
        public bool IsBlockingTwist()
        {
            if (IsPlayingTrick())
            {
                if (IsPlayingGrind() || IsPlayingLip())
                {
                    return true;
                }

                if (playingTrick.CanBeHeld)
                {
                    if (!playingTrickKeyBlocksTwist)
                    {
                        return !heldTrickLooping; // can start twisting, so we're prob not lingering around here
                    }
                }

                return (playingTrickKeyBlocksTwist);
            }
            
            return false;
        }

        /// <summary>
        /// Uses IsBusy, so the flag applies through recovery too; TrickForcesForward below stops at
        /// the trick's end.
        /// </summary>
        public bool TrickForcesUpright()
        {
            if (!IsBusy())
            {
                return false;
            }

            return playingTrickForcesUpright;
        }

        public bool TrickForcesForward()
        {
            if (!IsPlayingTrick())
            {
                return false;
            }

            return playingTrickForcesForward;
        }

        /// <summary>
        /// Zero when not grinding; otherwise the rail point the loop is tracking, before the
        /// trick's offset is added.
        /// </summary>
        public Vector3 GetGrindTargetPos()
        {
            if (!IsPlayingGrind())
            {
                return Vector3.zero;
            }

            return grindTargetPos;
        }

        /// <summary>
        /// The lip getters return zero unless a lip coroutine is live; the values are fixed when
        /// the lip starts.
        /// </summary>
        public Vector3 GetLipTargetPos()
        {
            if (!IsPlayingLip())
            {
                return Vector3.zero;
            }

            return lipTargetPos;
        }

        public Vector3 GetLipForward()
        {
            if (!IsPlayingLip())
            {
                return Vector3.zero;
            }

            return lipTargetForward;
        }

        public Vector3 GetLipUp()
        {
            if (!IsPlayingLip())
            {
                return Vector3.zero;
            }

            return lipTargetUp;
        }

        /// <summary>
        /// Direction of travel for the current progression; zero when not grinding.
        /// </summary>
        public Vector3 GetGrindingDirection()
        {
            if (!IsPlayingGrind())
            {
                return Vector3.zero;
            }

            return grindingWithTrick.ProgressionToWorldDirection(grindableProgression);
        }

        /// <summary>
        /// Exact, case-sensitive match, first hit wins, null if absent. Play and PossibleToPlay
        /// scan the whole list instead, so with duplicate names they take the last.
        /// </summary>
        public Trick GetTrickDefinition(string name)
        {
            Trick trickDef = null;
            foreach (Trick trick in ImportantStuff.SkateboardTricks.Tricks)
            {
                if (trick.Name == name)
                {
                    trickDef = trick;
                    break;
                }
            }

            return trickDef;
        }

        /// <summary>
        /// True only for grind, lip or manual tricks with a Balance block that does not set
        /// NoBalancing.
        /// </summary>
        public bool IsBalancing()
        {
            if (playingTrick == null)
            {
                return false;
            }

            if (playingTrick.Balance == null)
            {
                return false;
            }

            if (playingTrick.RequiredElement == TrickableElement.Grindable)
            {
                return (!playingTrick.Balance.NoBalancing);
            }
            else if (playingTrick.RequiredElement == TrickableElement.Lippable)
            {
                return (!playingTrick.Balance.NoBalancing);
            }
            else if (playingTrick.RequiredElement == TrickableElement.Manualing)
            {
                return (!playingTrick.Balance.NoBalancing);
            }

            return false;
        }

        /// <summary>
        /// Manual tricks only: reports the balance block's front-truck flag; IsTiltingBackward
        /// reports the back-truck flag.
        /// </summary>
        public bool IsTiltingForward()
        {
            if (playingTrick == null)
            {
                return false;
            }

            if (playingTrick.Balance == null)
            {
                return false;
            }

            if (playingTrick.RequiredElement == TrickableElement.Manualing)
            {
                return (playingTrick.Balance.FrontTruck);
            }

            return false;
        }

        public bool IsTiltingBackward()
        {
            if (playingTrick == null)
            {
                return false;
            }

            if (playingTrick.Balance == null)
            {
                return false;
            }

            if (playingTrick.RequiredElement == TrickableElement.Manualing)
            {
                return (playingTrick.Balance.BackTruck);
            }

            return false;
        }

        /// <summary>
        /// True only between a recovery's start and the nulling of playingRecovery just before its
        /// callback.
        /// </summary>
        public bool IsRecovering()
        {
            return (playingRecovery != null);
        }

        /// <summary>
        /// Changes no state; a name not in the trick list gives false.
        /// </summary>
        public bool PossibleToPlay(string name, IGrindableElement grindToUse = null, ILippableElement lipToUse = null)
        {
            // Find trick
            Trick trick = null;
            foreach (Trick availableTrick in ImportantStuff.SkateboardTricks.Tricks)
            {
                if (availableTrick.Name == name)
                {
                    trick = availableTrick;
                }
            }

            return (trick != null && PossibleToPlay(trick, grindToUse, lipToUse));
        }

        /// <summary>
        /// Does nothing for an unknown name; the Trick overload below applies the other refusals.
        /// </summary>
        public void Play(string name, IGrindableElement grindToUse = null, ILippableElement lipToUse = null)
        {
            // Find trick
            Trick trick = null;
            foreach (Trick availableTrick in ImportantStuff.SkateboardTricks.Tricks)
            {
                if (availableTrick.Name == name)
                {
                    trick = availableTrick;
                }
            }

            if (trick != null)
            {
                Play(trick, name, grindToUse, lipToUse);
            }
        }

        /// <summary>
        /// Refuses ground-only tricks in the air, and element tricks within
        /// BetweenTrickElementsDelay of leaving an element or with no element given or nearby. All
        /// other tricks pass, and whether a trick is already playing is not checked.
        /// </summary>
        private bool PossibleToPlay(Trick trick, IGrindableElement grindToUse = null, ILippableElement lipToUse = null)
        {
            if (ourSkateboard.IsOnAir && !trick.ActivableOnAir)
            {
                return false;
            }

            if (trick.RequiredElement == TrickableElement.Grindable)
            {
                // leftElementAt 3.0 blocks element tricks until the clock passes 3.2.
                if (leftElementAt + PlayTrick.BetweenTrickElementsDelay > Time.timeSinceLevelLoad)
                {
                    return false;
                }

                IGrindableElement useThis = null;
                if (grindToUse != null)
                {
                    useThis = grindToUse;
                }
                else
                {
                    useThis = ImportantStuff.TrickableElements.GetNearestGrindable(ourSkateboard);
                }

                if (useThis == null)
                {
                    return false;
                }
            }
            else if (trick.RequiredElement == TrickableElement.Lippable)
            {
                if (leftElementAt + PlayTrick.BetweenTrickElementsDelay > Time.timeSinceLevelLoad)
                {
                    return false;
                }

                ILippableElement useThis = null;
                if (lipToUse != null)
                {
                    useThis = lipToUse;
                }
                else
                {
                    useThis = ImportantStuff.TrickableElements.GetNearestLippable(ourSkateboard);
                }

                if (useThis == null)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Refuses ground-only tricks in the air and any trick while one plays. An element trick
        /// that finds no element returns with both element fields cleared. Unlike PossibleToPlay it
        /// does not check the element delay.
        /// </summary>
        private void Play(Trick trick, string name, IGrindableElement grindToUse = null, ILippableElement lipToUse = null)
        {
            if (ourSkateboard.IsOnAir && !trick.ActivableOnAir)
            {
                return;
            }

            if (IsPlayingTrick())
            {
                return;
            }

            grindingWithTrick = null;
            lippingWithTrick = null;

            if (trick.RequiredElement == TrickableElement.Grindable)
            {
                if (grindToUse != null)
                {
                    grindingWithTrick = grindToUse;
                }
                else
                {
                    grindingWithTrick = ImportantStuff.TrickableElements.GetNearestGrindable(ourSkateboard);
                }

                if (grindingWithTrick == null)
                {
                    return;
                }
            }
            else if (trick.RequiredElement == TrickableElement.Lippable)
            {
                if (lipToUse != null)
                {
                    lippingWithTrick = lipToUse;
                }
                else
                {
                    lippingWithTrick = ImportantStuff.TrickableElements.GetNearestLippable(ourSkateboard);
                }

                if (lippingWithTrick == null)
                {
                    return;
                }
            }

            // Starting a trick overrides any recovery still in progress.
            if (IsRecovering())
            {
                CancelRecovery();
            }

            rearFootPosition = FootPositions.Invalid;
            frontFootPosition = FootPositions.Invalid;

            // Captured before the board is touched: PlayGrind reads entryVelocity to choose a
            // direction and TrickKeyFinishedCallback reads entryForward.
            entryVelocity = ourSkateboard.RigidBody.velocity;
            entryForward = ourSkateboard.RigidBody.transform.forward * ourSkateboard.Movement.ForwardScalar;
            playingTrick = trick;
            lastPlayedTrick = trick;
            // Wheels are reset here because grinds and lips make the board kinematic and move it
            // directly.
            ourSkateboard.ResetWheelsToUnderBoard();
            ourSkateboard.ResetWheelVelocityToBoard();
            playingTrickForcesUpright = trick.ForceUpright;
            playingTrickForcesForward = trick.ForceForward;
            // Per-trick flags reset so nothing from the previous trick leaks in; keys set the
            // twist and bail flags again as they start.
            cancelAnyHeldTrick = false;
            heldTrickLooping = false;
            playingTrickKeyBailOnHit = false;
            playingTrickKeyBlocksTwist = false;
            trickStartedAt = Time.timeSinceLevelLoad;

            // One branch starts: a grind or lip loop when an element was found, a manual loop, or
            // one coroutine per key. Element and manual tricks do not run their keys here.
            playingGrind = null;
            playingLip = null;
            playingManual = null;
            if (grindingWithTrick != null)
            {
                playingGrind = ourSkateboard.StartAsync(PlayGrind(trick.Grind));
            }
            else if (lippingWithTrick != null)
            {
                playingLip = ourSkateboard.StartAsync(PlayLip(trick.Lip));
            }
            else if (trick.RequiredElement == TrickableElement.Manualing)
            {
                playingManual = ourSkateboard.StartAsync(PlayManual(trick.Balance));
            }
            else
            {
                foreach (TrickKey key in trick.Keys)
                {
                    playingTrickKeys.Add(key, ourSkateboard.StartAsync(PlayTrickKey(key)));
                }
            }

            // AnimationParams is a comma-separated list of rider animation triggers: "a,b" plays a
            // then b, with pieces passed exactly as split, spaces included.
            if (!string.IsNullOrEmpty(playingTrick.AnimationParams))
            {
                string[] animationsToPlay = playingTrick.AnimationParams.Split(',');
                for (int idx = 0; idx < animationsToPlay.Length; ++idx)
                {
                    ourSkateboard.Rider.PlayTrickAnim(animationsToPlay[idx]);
                }
            }

            // The combo gets the trick at start; running loops then keep updating its duration
            // through UpdateLatestTrick.
            ourSkateboard.Combo.AddTrick(lastPlayedTrick);

            // A key trick with no keys would never reach a finished callback, so it ends here at
            // once and recovers toward entryForward.
            if (playingGrind == null && playingLip == null && playingManual == null)
            {
                if (trick.Keys == null || trick.Keys.Count() == 0)
                {
                    CleanupAfterTrick();
                    playingTrick = null;

                    // start correcting, preserve air/ground state
                    playingRecovery = ourSkateboard.StartAsync(CorrectAfterTrick(entryForward, ourSkateboard.Movement.VertPlaneNormal, PlayFinishedCallback));
                }
            }
        }

        /// <summary>
        /// Records what was running before Stop wipes the handles and grindingWithTrick, then calls
        /// the matching finished callback. With the handles and key map now empty those callbacks
        /// do not return early, so the trick ends as it would naturally, recovery included.
        /// </summary>
        public void ForceStop()
        {
            if (!IsBusy())
            {
                return;
            }

            bool wasPlayingGrind = IsPlayingGrind();
            bool wasPlayingLip = IsPlayingLip();
            bool wasPlayingManual = IsPlayingManual();
            bool wasPlaying = IsPlayingTrick();
            // Captured now because Stop nulls grindingWithTrick.
            Vector3 grindDir = wasPlayingGrind ? grindingWithTrick.ProgressionToWorldDirection(grindableProgression) : Vector3.zero;

            Stop();

            if (wasPlayingGrind)
            {
                GrindFinishedCallback(grindDir);
            }
            else if (wasPlayingLip)
            {
                LipFinishedCallback(lipTargetForward);
            }
            else if (wasPlayingManual)
            {
                ManualFinishedCallback();
            }
            else if (wasPlaying)
            {
                // Key tricks recover toward the current velocity.
                TrickKeyFinishedCallback(ourSkateboard.RigidBody.velocity);
            }
        }

        public void Cleanup()
        {
            Stop();
        }

        /// <summary>
        /// Ends everything with no recovery rotation and no OnTrickEnded.
        /// </summary>
        public void ForceHardStop()
        {
            if (!IsBusy())
            {
                return;
            }

            Stop();
            PlayFinishedCallback();
        }

        /// <summary>
        /// Ends any trick or recovery, then rotates the board to the given axes through the same
        /// recovery path, which also raises OnTrickEnded for lastPlayedTrick.
        /// </summary>
        public void ManuallyCorrectTo(Vector3 targetForward, Vector3 targetUp)
        {
            if (IsBusy())
            {
                Stop();
            }

            playingRecovery = ourSkateboard.StartAsync(CorrectAfterTrick(targetForward, targetUp, PlayFinishedCallback));
        }

        /// <summary>
        /// Held keys and held manuals read this flag each fixed step; Play clears it.
        /// </summary>
        public void CancelHeldTricks()
        {
            cancelAnyHeldTrick = true;
        }

        /// <summary>
        /// Only records intent and direction; a rail end reached while this is set leaves with an
        /// ollie. Ignored when not grinding and on transfer rails. Direction is snapped by the
        /// steering deadzone: with a deadzone of 0.2, -0.5 gives -1 and 0.1 gives 0.
        /// </summary>
        public void PreparingToOllieFromGrind(float direction)
        {
            if (!IsPlayingGrind())
            {
                return;
            }

            if (grindingWithTrick.GrindableType == GrindableTypes.Transfer)
            {
                return;
            }

            isPreparingToGrindOllie = true;
            grindOllieDir = direction;

            if (grindOllieDir < -OptionsManager.DeadzoneSteering)
            {
                grindOllieDir = -1f;
            }
            else if (grindOllieDir > OptionsManager.DeadzoneSteering)
            {
                grindOllieDir = 1f;
            }
            else
            {
                grindOllieDir = 0f;
            }
        }

        /// <summary>
        /// Requests an immediate leave that the grind loop acts on at its next step. Returns false
        /// when not grinding, on a transfer rail, or when an ollie is already pending, so repeat
        /// presses are ignored.
        /// </summary>
        public bool OllieFromGrind(float direction)
        {
            if (!IsPlayingGrind())
            {
                return false;
            }

            if (grindOllie)
            {
                return false;
            }

            if (grindingWithTrick.GrindableType == GrindableTypes.Transfer)
            {
                return false;
            }

            grindOllie = true;
            grindOllieDir = direction;

            if (grindOllieDir < -OptionsManager.DeadzoneSteering)
            {
                grindOllieDir = -1f;
            }
            else if (grindOllieDir > OptionsManager.DeadzoneSteering)
            {
                grindOllieDir = 1f;
            }
            else
            {
                grindOllieDir = 0f;
            }

            return true;
        }

        public void HitSomething(Collision collision)
        {
            if (IsPlayingTrick())
            {
                if (playingTrickKeyBailOnHit)
                {
                    // Stop(true) keeps the board's angular velocity through the bail.
                    Stop(true);
                    ourSkateboard.Bail();
                    return;
                }
            }

            // A hit during recovery drops the pending rotation and finishes without it;
            // OnTrickEnded was already raised when recovery began.
            if (IsRecovering())
            {
                CancelRecovery();
                PlayFinishedCallback();
            }
        }

        /// <summary>
        /// Called by every key as it ends and by ForceStop; only the last key to finish gets past
        /// the emptiness check.
        /// </summary>
        private void TrickKeyFinishedCallback(Vector3 recoverToward)
        {
            // wait for all keys on this key
            if (playingTrickKeys.Count != 0)
            {
                return;
            }

            // Detects a switch by which side of the rider's right axis the board forward lies on
            // before and after: entry dot 0.8 and exit dot -0.6 multiply to -0.48, so rolling
            // direction flips.
            float entryRightDot = Vector3.Dot(ourSkateboard.Rider.AnimRight, entryForward);
            float exitRightDot = Vector3.Dot(ourSkateboard.Rider.AnimRight, ourSkateboard.RigidBody.transform.forward * ourSkateboard.Movement.ForwardScalar);
            if (entryRightDot * exitRightDot < 0f)
            {
                ourSkateboard.Movement.SetRollingBackward(!ourSkateboard.Movement.RollingBackward);

                // Tricks that force forward also flip which way the rider faces on the board.
                if (playingTrickForcesForward)
                {
                    // second one of these on this call
                    ourSkateboard.Rider.SetBackwardsOnBoard(!ourSkateboard.Rider.BackwardsOnBoard);
                }
            }

            // Cleanup must run before playingTrick is nulled; recovery aims at recoverToward with
            // the vert plane normal as up.
            CleanupAfterTrick();
            playingTrick = null;
            // start correcting, preserve air/ground state
            playingRecovery = ourSkateboard.StartAsync(CorrectAfterTrick(recoverToward, ourSkateboard.Movement.VertPlaneNormal, PlayFinishedCallback));
        }

        /// <summary>
        /// Returns while the grind coroutine is still registered, so it acts only once the loop or
        /// ForceStop has cleared playingGrind.
        /// </summary>
        private void GrindFinishedCallback(Vector3 grindDir)
        {
            if (playingGrind != null)
            {
                return;
            }

            CleanupAfterTrick();
            playingTrickKeyBlocksTwist = false;
            playingTrickKeyBailOnHit = false;
            playingTrick = null;
            // start correcting, preserve air/ground state
            if (Mathf.Abs(Vector3.Dot(grindDir, Vector3.up)) < GrindPostCorrectionCutoff)
            {
                // Exits with |dot with up| below 0.8, under about 37 degrees from vertical, get a
                // recovery rotation; a direction with dot 0.9 finishes at once with no
                // OnTrickEnded.
                playingRecovery = ourSkateboard.StartAsync(CorrectAfterTrick(grindDir, ourSkateboard.Movement.VertPlaneNormal, PlayFinishedCallback));
            }
            else
            {
                PlayFinishedCallback();
            }
        }

        /// <summary>
        /// Returns while the lip coroutine is registered; then recovers toward the given direction,
        /// which the lip loop passes as entryForward.
        /// </summary>
        private void LipFinishedCallback(Vector3 lipDir)
        {
            if (playingLip != null)
            {
                return;
            }

            CleanupAfterTrick();
            playingTrick = null;
            // start correcting, preserve air/ground state
            playingRecovery = ourSkateboard.StartAsync(CorrectAfterTrick(lipDir, ourSkateboard.Movement.VertPlaneNormal, PlayFinishedCallback));
            playingTrickKeyBlocksTwist = false;
            playingTrickKeyBailOnHit = false;
        }

        /// <summary>
        /// Manuals end without a recovery rotation, so OnTrickEnded is raised here instead.
        /// </summary>
        private void ManualFinishedCallback()
        {
            if (playingManual != null)
            {
                return;
            }

            CleanupAfterTrick();
            playingTrick = null;
            // let twist start playing
            if (OnTrickEnded != null)
            {
                OnTrickEnded(lastPlayedTrick);
            }
            PlayFinishedCallback();
        }

        /// <summary>
        /// Clears rider trick animations only if the trick set any; does nothing once playingTrick
        /// is null, so callers run it first.
        /// </summary>
        private void CleanupAfterTrick()
        {
            if (playingTrick != null)
            {
                if (!string.IsNullOrEmpty(playingTrick.AnimationParams))
                {
                    ourSkateboard.Rider.ClearTrickAnims();
                }
            }
        }

        /// <summary>
        /// Last reset shared by every ending; lippingWithTrick and the forces-upright and
        /// forces-forward flags are left as they are.
        /// </summary>
        private void PlayFinishedCallback()
        {
            grindingWithTrick = null;
            playingTrick = null;
            playingTrickKeyBlocksTwist = false;
            playingTrickKeyBailOnHit = false;
        }

        /// <summary>
        /// Applies one key's forces every fixed step between its start and end times, optionally
        /// holds, then removes itself and reports to TrickKeyFinishedCallback.
        /// </summary>
        IEnumerator PlayTrickKey(TrickKey key)
        {
            // Builds the frame the key's vertical-aligned forces use: board axes normally, or the
            // vert plane's axes while in vert.
            Vector3 verticalAlignedUp = ourSkateboard.RigidBody.transform.up;
            Vector3 verticalAlignedForward = ourSkateboard.RigidBody.transform.forward * ourSkateboard.Movement.ForwardScalar;

            // in vert, optimized forward, plausible forward from position
            if (ourSkateboard.Movement.IsInVert)
            {
                verticalAlignedUp = ourSkateboard.Movement.VertPlaneNormal;
                // Forward not aligned with the plane normal gets that component projected out;
                // when it is aligned, projecting would leave almost nothing, so VertPlaneUp is
                // used instead.
                if (Vector3.Dot(verticalAlignedForward, verticalAlignedUp) < MathHelper.EffectivelyAlignedDot)
                {
                    verticalAlignedForward -= Vector3.Project(verticalAlignedForward, verticalAlignedUp);
                    verticalAlignedForward.Normalize();
                }
                else
                {
                    verticalAlignedForward = ourSkateboard.Movement.VertPlaneUp;
                }
            }

            // Left comes from VertPlaneNormal in every case, and forward is rebuilt from left and
            // up to keep the frame orthogonal.
            Vector3 verticalAlignedLeft = Vector3.Cross(ourSkateboard.Movement.VertPlaneNormal, verticalAlignedForward).normalized;
            {
                // accuracy
                verticalAlignedForward = Vector3.Cross(verticalAlignedLeft, verticalAlignedUp).normalized;
            }

            playingTrickKeyBlocksTwist = key.BlockTwist;
            playingTrickKeyBailOnHit = key.BailOnHit;
            // keyStartedTime is taken before the StartTime wait, so EndTime counts from the key's
            // launch: StartTime 0.2 and EndTime 0.5 push for about 0.3 s.
            float keyStartedTime = Time.timeSinceLevelLoad;
            yield return new WaitForSeconds(key.Time.StartTime);

            // Feet change only when the key names a position, so earlier keys' placements carry
            // over.
            if (key.RearFoot != FootPositions.Invalid)
            {
                rearFootPosition = key.RearFoot;
            }

            if (key.FrontFoot != FootPositions.Invalid)
            {
                frontFootPosition = key.FrontFoot;
            }

            if (key.ZeroTorque)
            {
                ourSkateboard.SetAngularVelocity(Vector3.zero);
            }

            // Impact sounds already playing are stopped so key sounds do not stack.
            if (!string.IsNullOrEmpty(key.SoundID))
            {
                SoundManager.StopSoundCategory(SoundManager.SoundCategories.SkateboardImpact, SoundManager.SoundEmitters.PC);
                SoundManager.PlaySoundGroup(key.SoundID, SoundManager.SoundCategories.SkateboardImpact, SoundManager.SoundEmitters.PC, ourSkateboard.RigidBody.transform, true);

                if (ourSkateboard.Rider.CurFan != null && !MathHelper.IsNearZero(key.Force.VerticalAlignedForce.y))
                {
                    SoundManager.PlaySoundGroup(sound_fanboost, SoundManager.SoundCategories.FX, SoundManager.SoundEmitters.PC, ourSkateboard.RigidBody.transform);
                }
            }

            // Runs at least one fixed step of force even if EndTime has passed when the wait ends.
            do
            {
                yield return new WaitForFixedUpdate();

                // Rolling backward mirrors local torque's x and z; a right-leg-forward stance
                // mirrors y and z of both torques, so a goofy rider spins the other way.
                Vector3 torqueNow = key.Force.Torque;
                Vector3 vertTorqueNow = key.Force.VerticalAlignedTorque;

                // flip if rolling backward
                if (ourSkateboard.Movement.RollingBackward)
                {
                    torqueNow.x = -torqueNow.x;
                    torqueNow.z = -torqueNow.z;
                }

                // handle leg swap
                if (ourSkateboard.Rider.RightLegForward)
                {
                    torqueNow.y = -torqueNow.y;
                    torqueNow.z = -torqueNow.z;
                    vertTorqueNow.y = -vertTorqueNow.y;
                    vertTorqueNow.z = -vertTorqueNow.z;
                }

                // Vertical-aligned components map y to up, z to forward and x to left in the frame
                // built above; they are not mirrored for rolling backward.
                Vector3 vertTorque = verticalAlignedUp * vertTorqueNow.y;
                vertTorque += verticalAlignedForward * vertTorqueNow.z;
                vertTorque += verticalAlignedLeft * vertTorqueNow.x;
                ourSkateboard.RigidBody.AddRelativeTorque(torqueNow);
                ourSkateboard.RigidBody.AddTorque(vertTorque);

                // Forces follow the same pattern as torques, except stance only mirrors x, the
                // sideways part.
                Vector3 forceNow = key.Force.Force;
                Vector3 vertForceNow = key.Force.VerticalAlignedForce;
                FanZone curFan = ourSkateboard.Rider.CurFan;
                // Fan zones scale only the vertical-aligned up component.
                if (curFan != null)
                {
                    vertForceNow.y *= curFan.upForceMult;
                }

                // flip if rolling backward
                if (ourSkateboard.Movement.RollingBackward)
                {
                    forceNow.x = -forceNow.x;
                    forceNow.z = -forceNow.z;
                }

                // handle leg swap
                if (ourSkateboard.Rider.RightLegForward)
                {
                    forceNow.x = -forceNow.x;
                    vertForceNow.x = -vertForceNow.x;
                }

                Vector3 vertForce = verticalAlignedUp * vertForceNow.y;
                vertForce += verticalAlignedForward * vertForceNow.z;
                vertForce += verticalAlignedLeft * vertForceNow.x;
                // Local force is given in board space and converted to world space here.
                ourSkateboard.RigidBody.AddForce(ourSkateboard.RigidBody.transform.TransformDirection(forceNow));
                ourSkateboard.RigidBody.AddForce(vertForce);

                // Held tricks keep extending their combo duration while forces apply.
                if (playingTrick.CanBeHeld)
                {
                    ourSkateboard.Combo.UpdateLatestTrick(playingTrick, Time.timeSinceLevelLoad - keyStartedTime);
                }
            }
            while (Time.timeSinceLevelLoad <= (keyStartedTime + key.Time.EndTime));

            // After its forces, a held key idles each fixed step until CancelHeldTricks, and
            // IsBlockingTwist treats that wait differently.
            if (playingTrick.CanBeHeld)
            {
                if (!cancelAnyHeldTrick)
                {
                    heldTrickLooping = true;
                    while (!cancelAnyHeldTrick)
                    {
                        yield return new WaitForFixedUpdate();
                        ourSkateboard.Combo.UpdateLatestTrick(playingTrick, Time.timeSinceLevelLoad - keyStartedTime);
                    }
                }
            }

            heldTrickLooping = false;

            // there's an edge case for held trick where we release as we would be planting, but we also want to use the last land dir
            Vector3 targetRecoverToward = ourSkateboard.RigidBody.velocity.normalized;
            // A near-vertical velocity gives no useful heading, so world forward is used instead.
            if (Vector3.Dot(targetRecoverToward, Vector3.up) > MathHelper.EffectivelyAlignedDot)
            {
                targetRecoverToward = Vector3.forward;
            }

            // In vert, recovery always aims along the frame's forward.
            if (ourSkateboard.Movement.IsInVert)
            {
                targetRecoverToward = verticalAlignedForward;
            }

            // Resetting entryForward to the current forward makes both dots in
            // TrickKeyFinishedCallback share a sign, so no switch is detected for such held
            // tricks.
            if (playingTrick.CanBeHeld)
            {
                if (key.BlockTwist == false)
                {
                    entryForward = ourSkateboard.RigidBody.transform.forward * ourSkateboard.Movement.ForwardScalar;
                    targetRecoverToward = ourSkateboard.RigidBody.transform.forward * ourSkateboard.Movement.ForwardScalar;
                }
            }

            // StopKey removes this key from playingTrickKeys first; otherwise the callback would
            // see it still running and return.
            StopKey(key);
            TrickKeyFinishedCallback(targetRecoverToward);
        }

        /// <summary>
        /// Rail point the grind loop advances each step, before the trick's offset is added.
        /// </summary>
        Vector3 grindTargetPos;
        /// <summary>
        /// Moves the kinematic board along the rail every fixed step, adjusting speed for slope,
        /// following connected pieces, and letting go at the end or on an ollie request.
        /// </summary>
        IEnumerator PlayGrind(GrindStyle grind)
        {
            float startedTime = Time.timeSinceLevelLoad;
            grindOllie = false;
            isPreparingToGrindOllie = false;
            grindOllieDir = 0f;

            // Landing within 2 s of the last element step skips the speed reset and resumes
            // balance.
            bool landedWithinGrindWindow = (leftElementAt + WasAlreadyGrindingWindow) > Time.timeSinceLevelLoad;
            bool keepLandSpeed = !landedWithinGrindWindow;

            // Landing speed 4 with board speed 3 gives 5, raised to the floor of 6; landing 10
            // with speed 14.5 gives 11, then speed wins and 15.5 is capped at 15.
            if (keepLandSpeed)
            {
                // grind minimum speed is good for going backward or doing slaps/stall, also we let player carry more speed into a grind than a flip
                float grindSpeedNew = Mathf.Min(ourSkateboard.Movement.CurTargetSpeedOnLanding + GrindInitialPushAccel, GrindToSpeedMax);
                if (ourSkateboard.Speed > grindSpeedNew)
                {
                    grindSpeedNew = Mathf.Min(ourSkateboard.Speed + GrindInitialPushAccel, GrindToSpeedMax);
                }
                grindSpeedNew = Mathf.Max(grindSpeedNew, GrindFromSpeedMin);

                ourSkateboard.Movement.SetTargetSpeed(grindSpeedNew);
            }

            bool isTransferRail = false;
            if (grindingWithTrick.GrindableType == GrindableTypes.Transfer)
            {
                isTransferRail = true;
            }

            // A transfer rail travels toward the next piece of its chain at landing speed,
            // ignoring the board's own velocity.
            if (isTransferRail)
            {
                entryVelocity = grindingWithTrick.GetNextGrindable().OurGameObject.transform.position - grindingWithTrick.OurGameObject.transform.position;
                entryVelocity.Normalize();
                entryVelocity *= ourSkateboard.Movement.CurTargetSpeedOnLanding;
                grindableSpeed = TransferGrindSpeed;
            }
            else
            {
                // Normal rails start at the faster of landing target speed and max push speed.
                grindableSpeed = Mathf.Max(ourSkateboard.Movement.CurTargetSpeedOnLanding, ourSkateboard.Movement.GetMaxPushSpeed());
            }

            // Picks the rail direction that best matches the entry velocity.
            grindableProgression = grindingWithTrick.GetNearestGrindProgression(entryVelocity);

            // Grind tricks need a Balance block here; it is read without a null check.
            if (!playingTrick.Balance.NoBalancing)
            {
                if (!landedWithinGrindWindow)
                {
                    ourSkateboard.Movement.StartingToBalance();
                }
                else
                {
                    ourSkateboard.Movement.ResumeBalancing();
                }
            }

            // Kinematic from here until the board leaves or the grind is cancelled, so physics
            // forces do not act and MoveTo places the board.
            ourSkateboard.SetKinematic(true);

            Vector3 grindingDir = grindingWithTrick.ProgressionToWorldDirection(grindableProgression);
            // Starts one step behind the nearest rail point so the first loop advance lands on it:
            // speed 10 with a 0.02 s step starts 0.2 units back.
            this.grindTargetPos = grindingWithTrick.GetNearestPointToElement(ourSkateboard.RigidBody.position) - grindingDir * grindableSpeed * Time.fixedDeltaTime;
            Quaternion targetRot = Quaternion.LookRotation(grindingWithTrick.ProgressionToWorldDirection(grindableProgression), grindingWithTrick.GetElementUpAtPos(grindTargetPos));
            // Which side of the rail the board came from, judged by the cross product's y, decides
            // whether the trick offset is mirrored sideways.
            Vector3 delta = ourSkateboard.RigidBody.position - grindTargetPos;
            bool shouldMirrorHoriz = false;
            if (delta.magnitude > GrindSpeedLossDotCutoff)
            {
                delta.Normalize();
                if (Vector3.Cross(delta, grindingDir).y > 0f)
                {
                    shouldMirrorHoriz = true;
                }
            }

            // Balance feet override the reset Invalid values only where set.
            if (playingTrick.Balance.RearFoot != FootPositions.Invalid)
            {
                rearFootPosition = playingTrick.Balance.RearFoot;
            }
            if (playingTrick.Balance.FrontFoot != FootPositions.Invalid)
            {
                frontFootPosition = playingTrick.Balance.FrontFoot;
            }

            weLeftElement = false;
            // Ends when grindingWithTrick is nulled by PlayFinishedCallback, or one step after the
            // board lets go.
            while (grindingWithTrick != null)
            {
                if (weLeftElement)
                {
                    break;
                }

                // Starts as the current element and is replaced by the out parameter below,
                // becoming null past the element's end.
                IGrindableElement nextElement = grindingWithTrick;
                grindingDir = nextElement.ProgressionToWorldDirection(grindableProgression);
                if (!isTransferRail)
                {
                    // Positive dot means heading uphill. Speed changes by -dot times the rate each
                    // step: downhill dot -0.5 adds 0.05; uphill dot 0.5 at speed 12 uses a halved
                    // rate of 0.05 and loses 0.025.
                    float bonkdDot = Vector3.Dot(grindingDir, Vector3.up);
                    float speedChangeThisDot = GrindSpeedChangeForAngledBoard;
                    if (bonkdDot > 0f && grindableSpeed > 10.0f)
                    {
                        float dotDist = Mathf.Min((grindableSpeed - 10.0f) / GrindSpeedFalloff, 1f);
                        speedChangeThisDot = Mathf.Lerp(GrindSpeedChangeForAngledBoard, 0f, dotDist);
                    }
                    grindableSpeed = Mathf.Min(grindableSpeed + -bonkdDot * speedChangeThisDot, GrindToSpeedMax);

                    // Running out of speed uphill reverses travel: speed turns positive and
                    // progression is flipped by negating its integer value.
                    if (grindableSpeed < 0f)
                    {
                        grindableSpeed = -grindableSpeed;
                        grindableProgression = (GrindableElementProgression)(-(int)grindableProgression);
                        grindingDir = nextElement.ProgressionToWorldDirection(grindableProgression);
                    }

                    // flat 'n slow
                    if (((trickStartedAt + GrindSpeedLossDelay) < Time.timeSinceLevelLoad) &&
                        Mathf.Abs(bonkdDot) <= GrindSpeedLossDotCutoff)
                    {
                        // After 1 s, near-flat rails lose 1 unit/s, never below 0.01.
                        grindableSpeed = Mathf.Max(grindableSpeed - (GrindSpeedLossRate * Time.fixedDeltaTime), 0.01f); // needs at least some speed to smooth movement
                    }
                    // The movement target speed follows the grind so speed carries over when the
                    // board lets go.
                    ourSkateboard.Movement.SetTargetSpeed(grindableSpeed);
                }

                // Advance by one step, then snap back onto the element; the snap also reports the
                // element holding the point.
                grindTargetPos += grindingDir * grindableSpeed * Time.fixedDeltaTime;
                grindTargetPos = nextElement.GetNearestPointToElement(grindTargetPos, grindableProgression, out nextElement);

                // Past the end of a normal rail, a soft-welded neighbor can continue the grind,
                // with direction re-chosen from the board's velocity.
                if (nextElement == null && !isTransferRail)
                {
                    nextElement = ImportantStuff.TrickableElements.SoftWeldedNextGrindable(grindingWithTrick, grindTargetPos, (grindingDir * grindableSpeed));
                    if (nextElement != null)
                    {
                        grindableProgression = nextElement.GetNearestGrindProgression(ourSkateboard.RigidBody.velocity);
                        grindingDir = nextElement.ProgressionToWorldDirection(grindableProgression);
                        grindTargetPos = nextElement.GetNearestPointToElement(grindTargetPos, grindableProgression, out nextElement); // if in range, this loop is quantized to the rails
                    }
                }
                
                // Face along the travel direction, using the element's up at the target point.
                if (nextElement != null)
                {
                    targetRot = Quaternion.LookRotation(grindingDir, nextElement.GetElementUpAtPos(grindTargetPos));
                }
                else
                {
                    targetRot = Quaternion.LookRotation(grindingDir, grindingWithTrick.GetElementUpAtPos(grindTargetPos));
                }

                Vector3 relTrickPos = grind.RelativePos;
                Quaternion relTrickRot = Quaternion.Euler(grind.RelativeRot);

                // flip if rolling backward
                Vector3 targetPosition = grindTargetPos;
                Quaternion targetTilt = targetRot;
                // Rolling backward flips the trick offset lengthwise and turns its rotation 180
                // degrees with pitch negated.
                if (ourSkateboard.Movement.RollingBackward)
                {
                    relTrickPos.z = -relTrickPos.z;
                    relTrickRot = Quaternion.Euler(0f, 180f, 0f) * Quaternion.Euler(-grind.RelativeRot.x, grind.RelativeRot.y, grind.RelativeRot.z);
                }

                // Mirrors the offset and heading for boards that came from the other side.
                if (shouldMirrorHoriz)
                {
                    relTrickPos.x = -relTrickPos.x;
                    relTrickRot = MathHelper.MirrorHeading(relTrickRot, Vector3.left);
                }

                // apply balance offset next
                Vector3 grindingDirLocal = ourSkateboard.Movement.transform.InverseTransformVector(grindingDir);
                // BalancePoint 0..1 maps to a tilt of +15..-15 degrees about the grind direction:
                // 0.75 gives -7.5, 0.5 gives none.
                Quaternion balanceTilt = Quaternion.AngleAxis(((ourSkateboard.Movement.BalancePoint * 2.0f) - 1.0f) * -GrindBalanceTilt, grindingDirLocal);
                relTrickPos = balanceTilt * relTrickPos;
                relTrickRot *= balanceTilt;

                // adjust targetPosition/targetTilt
                targetPosition += targetRot * relTrickPos;
                targetTilt *= relTrickRot;

                // Chase speed grows with distance to the target: 1 unit away gives 0.375 on top of
                // grind speed.
                float catchupSpeed = Mathf.Lerp(GrindCatchupSpeedMin, GrindCatchupSpeedMax, Mathf.Min(1f, (targetPosition - ourSkateboard.RigidBody.position).magnitude / GrindCatchupSpeedDis));
                targetPosition = Vector3.MoveTowards(ourSkateboard.RigidBody.position, targetPosition, (grindableSpeed + catchupSpeed) * Time.fixedDeltaTime);

                // Turn rate grows with angle: 60 degrees off gives 395 degrees/s.
                float spinCatchupNow = Mathf.Lerp(GrindCatchupSpinMin, GrindCatchupSpinMax, Mathf.Min(1f, Quaternion.Angle(ourSkateboard.RigidBody.rotation, targetTilt) / GrindCatchupSpinDeg));
                targetTilt = Quaternion.RotateTowards(ourSkateboard.RigidBody.rotation, targetTilt, spinCatchupNow * Time.fixedDeltaTime);

                ourSkateboard.MoveTo(targetPosition, targetTilt);

                // Refreshed every step, so the element delay and regrind window count from the
                // last frame on the rail.
                leftElementAt = Time.timeSinceLevelLoad;

                // Letting go makes the board dynamic again with no spin; the loop breaks at its
                // next pass.
                if (nextElement == null || grindOllie)
                {
                    weLeftElement = true;

                    ourSkateboard.ResetWheelsToUnderBoard();
                    ourSkateboard.SetKinematic(false);
                    ourSkateboard.SetAngularVelocity(Vector3.zero);

                    // A transfer chain is destroyed once the board rides off its end.
                    if (nextElement == null && isTransferRail) // rail end
                    {
                        grindingWithTrick.DestroyGrindableChain();
                    }

                    if (!isTransferRail)
                    {
                        // An ollie turns the exit heading by -25, 0 or 25 degrees about the rail's
                        // up and adds 3.5 upward.
                        if (grindOllie || (nextElement == null && isPreparingToGrindOllie))
                        {
                            grindingDir = Quaternion.AngleAxis(grindOllieDir * PostGrindOllieAngle, grindingWithTrick.GetElementUpAtPos(targetPosition)) * grindingDir;
                            ourSkateboard.SetVelocity(grindingDir * grindableSpeed + new Vector3(0f, PostGrindOllie, 0f));
                        }
                        else
                        {
                            // Without an ollie the board keeps rail speed with a 1.25 upward pop.
                            ourSkateboard.SetVelocity(grindingDir * grindableSpeed + new Vector3(0f, PostGrindPop, 0f));
                        }
                    }
                }
                else
                {
                    // The grind continues on whichever element now holds the target point.
                    grindingWithTrick = nextElement;
                }

                ourSkateboard.Combo.UpdateLatestTrick(playingTrick, Time.timeSinceLevelLoad - startedTime);

                yield return new WaitForFixedUpdate();
            }

            // Covers exits that skipped the release above, such as grindingWithTrick being nulled
            // from outside.
            if (ourSkateboard.IsKinematic())
            {
                ourSkateboard.ResetWheelsToUnderBoard();
                ourSkateboard.SetKinematic(false);
                ourSkateboard.ResetWheelVelocityToBoard();
            }

            // Must be nulled before the callback, which returns early while it is set.
            playingGrind = null;
            GrindFinishedCallback(grindingDir);
        }

        /// <summary>
        /// Lip pose captured once when the lip starts; the public lip getters expose it.
        /// </summary>
        Vector3 lipTargetPos, lipTargetForward, lipTargetUp;
        /// <summary>
        /// Holds the kinematic board at a fixed point on the lip each fixed step, applying the
        /// trick offset and balance tilt, until the loop stops.
        /// </summary>
        IEnumerator PlayLip(LipStyle lip)
        {
            float startedTime = Time.timeSinceLevelLoad;

            // Relipping within 1 s of the last element step resumes balance instead of restarting
            // it.
            bool landedWithinLipWindow = (leftElementAt + WasAlreadyLippingWindow) > Time.timeSinceLevelLoad;

            if (!playingTrick.Balance.NoBalancing)
            {
                if (!landedWithinLipWindow)
                {
                    ourSkateboard.Movement.StartingToBalance();
                }
                else
                {
                    ourSkateboard.Movement.ResumeBalancing();
                }
            }

            ourSkateboard.SetKinematic(true);

            // Target point and axes are read once; the board is held there, not moved along the
            // element.
            this.lipTargetPos = lippingWithTrick.GetNearestPointToElement(ourSkateboard.RigidBody.position);
            this.lipTargetForward = lippingWithTrick.GetElementForwardAtPos(lipTargetPos);
            this.lipTargetUp = lippingWithTrick.GetElementUpAtPos(lipTargetPos);
            Quaternion targetRot = Quaternion.LookRotation(lipTargetForward, lipTargetUp);

            if (playingTrick.Balance.RearFoot != FootPositions.Invalid)
            {
                rearFootPosition = playingTrick.Balance.RearFoot;
            }
            if (playingTrick.Balance.FrontFoot != FootPositions.Invalid)
            {
                frontFootPosition = playingTrick.Balance.FrontFoot;
            }

            weLeftElement = false;
            // Runs each fixed step while lippingWithTrick is set and weLeftElement is false.
            while (lippingWithTrick != null)
            {
                if (weLeftElement)
                {
                    break;
                }

                Vector3 targetPosition = lipTargetPos;
                Quaternion targetTilt = targetRot;
                Vector3 relTrickPos = lip.RelativePos;
                Quaternion relTrickRot = Quaternion.Euler(lip.RelativeRot);

                // flip if rolling backward
                if (ourSkateboard.Movement.RollingBackward)
                {
                    // Rolling backward turns the trick rotation 180 degrees with pitch negated;
                    // the offset position is not flipped.
                    relTrickRot = Quaternion.Euler(0f, 180f, 0f) * Quaternion.Euler(-lip.RelativeRot.x, lip.RelativeRot.y, lip.RelativeRot.z);
                }

                // apply balance offset next
                Quaternion balanceTilt = Quaternion.AngleAxis(((ourSkateboard.Movement.BalancePoint * 2.0f) - 1.0f) * -LipBalanceTilt, Vector3.right);
                // Tilt of +15..-15 degrees from BalancePoint, about the lip's local right axis,
                // and applied before the trick rotation rather than after.
                relTrickPos = balanceTilt * relTrickPos;
                relTrickRot = balanceTilt * relTrickRot;
                
                // adjust targetPosition, targetTilt
                targetPosition += targetRot * relTrickPos;
                targetTilt *= relTrickRot;

                // Half a unit or more from the target gives full catch-up: 0.25 units away gives 7
                // units/s extra.
                float catchupSpeed = Mathf.Lerp(LipCatchupSpeedMin, LipCatchupSpeedMax, Mathf.Min(1f, (targetPosition - ourSkateboard.RigidBody.position).magnitude / LipCatchupSpeedDis));
                targetPosition = Vector3.MoveTowards(ourSkateboard.RigidBody.position, targetPosition, (grindableSpeed + catchupSpeed) * Time.fixedDeltaTime);

                float spinCatchupNow = Mathf.Lerp(LipCatchupSpinMin, LipCatchupSpinMax, Mathf.Min(1f, Quaternion.Angle(ourSkateboard.RigidBody.rotation, relTrickRot) / LipCatchupSpinDeg));
                targetTilt = Quaternion.RotateTowards(ourSkateboard.RigidBody.rotation, targetTilt, spinCatchupNow * Time.fixedDeltaTime);

                ourSkateboard.MoveTo(targetPosition, targetTilt);

                // Refreshed each step, so the relip window counts from the last lip frame.
                leftElementAt = Time.timeSinceLevelLoad;

                ourSkateboard.Combo.UpdateLatestTrick(playingTrick, Time.timeSinceLevelLoad - startedTime);

                yield return new WaitForFixedUpdate();
            }

            if (ourSkateboard.IsKinematic())
            {
                ourSkateboard.ResetWheelsToUnderBoard();
                ourSkateboard.SetKinematic(false);
                ourSkateboard.ResetWheelVelocityToBoard();
            }

            // Lips that cause a switch flip rolling direction on the way out.
            if (lip.CausesSwitch)
            {
                ourSkateboard.Movement.SetRollingBackward(!ourSkateboard.Movement.RollingBackward);
            }

            // Nulled first so LipFinishedCallback does not return early.
            playingLip = null;
            LipFinishedCallback(entryForward);
        }

        /// <summary>
        /// Keeps a manual going each fixed step, setting feet from the balance tilt, until the
        /// board is airborne or a held manual is cancelled.
        /// </summary>
        IEnumerator PlayManual(BalanceStyle manual)
        {
            float startedTime = Time.timeSinceLevelLoad;

            if (!playingTrick.Balance.NoBalancing)
            {
                // Manuals always start balancing fresh, with no resume window.
                ourSkateboard.Movement.StartingToBalance();
            }

            if (playingTrick.Balance.RearFoot != FootPositions.Invalid)
            {
                rearFootPosition = playingTrick.Balance.RearFoot;
            }
            if (playingTrick.Balance.FrontFoot != FootPositions.Invalid)
            {
                frontFootPosition = playingTrick.Balance.FrontFoot;
            }

            while (true)
            {
                // While no keys run, feet follow the tilt: back truck puts them at tail and back,
                // front truck at front and nose, otherwise back and front.
                if (playingTrickKeys.Count == 0)
                {
                    if (IsTiltingBackward())
                    {
                        rearFootPosition = FootPositions.Tail;
                        frontFootPosition = FootPositions.Back;
                    }
                    else if (IsTiltingForward())
                    {
                        rearFootPosition = FootPositions.Front;
                        frontFootPosition = FootPositions.Nose;
                    }
                    else
                    {
                        rearFootPosition = FootPositions.Back;
                        frontFootPosition = FootPositions.Front;
                    }
                }

                lastManualAt = Time.timeSinceLevelLoad;

                // Leaving the ground always ends the manual; cancelling only ends it for tricks
                // that can be held.
                if (ourSkateboard.IsOnAir || (playingTrick.CanBeHeld && cancelAnyHeldTrick))
                {
                    break;
                }

                ourSkateboard.Combo.UpdateLatestTrick(playingTrick, Time.timeSinceLevelLoad - startedTime);

                yield return new WaitForFixedUpdate();
            }

            playingManual = null;
            ManualFinishedCallback();
        }

        /// <summary>
        /// One-step recovery: raises OnTrickEnded, rotates the board to the targets, waits a fixed
        /// step, zeroes spin, records the axes and runs the callback.
        /// </summary>
        IEnumerator CorrectAfterTrick(Vector3 targetForward, Vector3 targetUp, System.Action callback, float VerticalTorqueMagnitude = 2000.0f, float HorizTorqueMagnitude = 2000.0f)
        {
            // Raised before the first yield, so listeners hear of the end as soon as recovery
            // starts.
            if (OnTrickEnded != null)
            {
                // don't want resetting grind trick to prevent scoring, but prefer to start at t=0
                if (lastPlayedTrick != null)
                {
                    OnTrickEnded(lastPlayedTrick);
                }
            }

            // Rolling backward negates the target forward so the board's nose ends up facing the
            // other way round relative to travel.
            float rollBackwardCompensate = ourSkateboard.Movement.RollingBackward ? -1f : 1f;
            ourSkateboard.RigidBody.MoveRotation(Quaternion.LookRotation(targetForward * rollBackwardCompensate, targetUp));
            // Spin is zeroed after the rotation has been applied for a fixed step.
            yield return new WaitForFixedUpdate();
            ourSkateboard.SetAngularVelocity(Vector3.zero);

            lastCorrectedToForward = ourSkateboard.RigidBody.transform.forward;
            lastCorrectedToUp = ourSkateboard.RigidBody.transform.up;
            lastCorrectedToRight = ourSkateboard.RigidBody.transform.right;

            // Cleared before the callback so IsRecovering is false while it runs.
            playingRecovery = null;
            callback();
        }

        /// <summary>
        /// Stops every coroutine this class runs, then resets trick state; the angular-velocity
        /// flag reaches only the grind and recovery cancels.
        /// </summary>
        private void Stop(bool retainAngularVelocity = false)
        {
            foreach (KeyValuePair<TrickKey, Coroutine> kvp in playingTrickKeys)
            {
                ourSkateboard.StopAsync(kvp.Value);
            }
            playingTrickKeys.Clear();

            CancelGrind(retainAngularVelocity);
            CancelLip();
            CancelManual();
            CancelRecovery(retainAngularVelocity);
            CleanupAfterTrick();
            PlayFinishedCallback();
        }

        /// <summary>
        /// Stops and removes the matching key's coroutine, returning right after the removal so the
        /// loop does not continue over the changed dictionary.
        /// </summary>
        private void StopKey(TrickKey trickKey)
        {
            foreach (KeyValuePair<TrickKey, Coroutine> kvp in playingTrickKeys)
            {
                if (kvp.Key == trickKey)
                {
                    ourSkateboard.StopAsync(kvp.Value);
                    playingTrickKeys.Remove(trickKey);
                    return;
                }
            }
        }

        /// <summary>
        /// Makes the board dynamic again and, unless told otherwise, stops its spin.
        /// </summary>
        private void CancelGrind(bool retainAngularVelocity = false)
        {
            if (playingGrind != null)
            {
                ourSkateboard.StopAsync(playingGrind);
                ourSkateboard.ResetWheelsToUnderBoard();
                ourSkateboard.SetKinematic(false);

                if (!retainAngularVelocity)
                {
                    ourSkateboard.SetAngularVelocity(Vector3.zero);
                }

                playingGrind = null;
            }
        }

        /// <summary>
        /// Like CancelGrind, but always zeroes angular velocity.
        /// </summary>
        private void CancelLip()
        {
            if (playingLip != null)
            {
                ourSkateboard.StopAsync(playingLip);
                ourSkateboard.ResetWheelsToUnderBoard();
                ourSkateboard.SetKinematic(false);
                ourSkateboard.SetAngularVelocity(Vector3.zero);

                playingLip = null;
            }
        }

        /// <summary>
        /// Manuals change no physics state, so stopping the coroutine is enough.
        /// </summary>
        private void CancelManual()
        {
            if (playingManual != null)
            {
                ourSkateboard.StopAsync(playingManual);

                playingManual = null;
            }
        }

        /// <summary>
        /// Zeroes the rigidbody's angular velocity directly unless retainAngularVelocity is set;
        /// does nothing when no recovery runs.
        /// </summary>
        private void CancelRecovery(bool retainAngularVelocity = false)
        {
            if (playingRecovery != null)
            {
                ourSkateboard.StopAsync(playingRecovery);

                playingRecovery = null;
                if (!retainAngularVelocity)
                {
                    ourSkateboard.RigidBody.angularVelocity = Vector3.zero;
                }
            }
        }
    }
}
