/*
 * Slides a door mesh between its starting local height and that height plus openHeightForDoor,
 * following a parent switch: an off-to-on edge opens it and an on-to-off edge closes it. OpenDoor
 * and CloseDoor only flip isOpen, toggle an optional hard blocker and play sounds. Update then
 * moves the mesh toward the matching target each frame at a capped speed, slowing near the end
 * when taperedFinish is on. SwitchInitialState sets the door silently to the switch's starting
 * state.
 */
using UnityEngine;
using SimpleJSON;
using Skatebirb.Util;
using Skatebirb;

namespace MiveNix
{
    public class SlidingDoorLogic : SwitchLogic
    {
        [Header("References")]
        [Tooltip("The switch that controls the sliding door")]
        public Switch parentSwitch;

        [Tooltip("This object smoothly slides up and down to match open/closed state. If you want an up/down platform, you can put a collider on it.")]
        public GameObject slidingMeshObj;

        [Tooltip("(optional) This is hard-set to on or off, depending on if we're open or closed. If you want a door that blockers or doesn't, with no risk of pushing people into the ceiling during transition, use this.")]
        public GameObject hardBlockerObj;


        [Header("Door Tweaks")]
        [Tooltip("The amount the door will move up (or down if negative) when open")]
        public float openHeightForDoor = 5f;

        [Tooltip("The top speed at which the door will move when opening or closing")]
        public float openSpeedForDoor = 5f;

        [Tooltip("If true, open or close speed will taper down as door nears target extension")]
        public bool taperedFinish = true;


        [Header("Sounds")]
        public AudioClip doorOpenSound;
        public AudioClip doorCloseSound;
        [Tooltip("(optional) If non-zero, the top speed at which the door will move when closing")]
        public float specificCloseSpeed;

        private bool lastSwitchState;
        

        /// <summary>
        /// Local Y captured in Start. The closed target is this height and the open target is this
        /// height plus openHeightForDoor.
        /// </summary>
        private float doorMeshNeutralY;

        /// <summary>
        /// Floor for the tapered speed, so the door still reaches its target instead of crawling to
        /// a stop.
        /// </summary>
        private const float MinDoorSpeed = .1f;
        /// <summary>
        /// Tapering begins within this fraction of openHeightForDoor from the target.
        /// </summary>
        private const float DoorDecelPercent = .1f;

        public override void Start()
        {
            base.Start();
            if(slidingMeshObj != null)
            {
                this.doorMeshNeutralY = slidingMeshObj.transform.localPosition.y;
            }
        }

        public override void Update()
        {
            base.Update();

            if(parentSwitch != null)
            {
                if(!lastSwitchState && parentSwitch.SwitchState)
                {
                    // on
                    OpenDoor();
                }
                else if(lastSwitchState && !parentSwitch.SwitchState)
                {
                    CloseDoor();
                    // off
                }

                lastSwitchState = parentSwitch.SwitchState;
            }

            // With no mesh, switch edges are still handled (the flag, blocker and sounds all
            // change), but nothing moves.
            if(slidingMeshObj == null)
            {
                return;
            }

            // each door updates its own movement.
            Vector3 localPos = this.slidingMeshObj.transform.localPosition;
            // Offset from neutral, compared against 0 when closed or openHeightForDoor when open.
            float myCurY = localPos.y - this.doorMeshNeutralY;
            float effectiveOpenHeight = 0f;
            if (this.IsOpen)
            {
                effectiveOpenHeight = this.openHeightForDoor;
            }
        
            if(slidingMeshObj != null)
            {
                // Movement is skipped while MathHelper.IsNear treats the offset as already at the
                // target.
                if (!MathHelper.IsNear(myCurY, effectiveOpenHeight))
                {
                    // how far are we from target?
                    float distance = Mathf.Abs(effectiveOpenHeight - myCurY);
                    float effectiveDoorOpenSpeed = this.openSpeedForDoor;

                    // closing only.
                    if (this.specificCloseSpeed != 0f && !this.IsOpen)
                    {
                        // A non-zero specificCloseSpeed replaces the speed only while closing.
                        effectiveDoorOpenSpeed = this.specificCloseSpeed;
                    }

                    // remix speed down, so it decelerates on arrival.
                    if (this.taperedFinish)
                    {
                        // Example: height 5 and speed 5 give a taper distance of 0.5; at distance
                        // 0.25 the speed becomes Lerp(0.1, 5, 0.5) = 2.55. Abs keeps this positive
                        // for doors that move down.
                        float taperDistance = Mathf.Abs(DoorDecelPercent * this.openHeightForDoor);
                        if(distance < taperDistance)
                        {
                            // our percent against the tunable percent.
                            effectiveDoorOpenSpeed = Mathf.Lerp(MinDoorSpeed, effectiveDoorOpenSpeed, distance / taperDistance);
                        }
                    }

                    // needs updating! determine target position.
                    Vector3 newPos = localPos;
                    // The target is set first and kept when this frame's step would reach or pass
                    // it, so the door lands exactly on the target without overshooting.
                    newPos.y = this.doorMeshNeutralY + effectiveOpenHeight;

                        if(effectiveDoorOpenSpeed * Time.deltaTime < distance)
                        {
                            // too far to get in one frame. need to lerp.
                            if(myCurY < effectiveOpenHeight)
                            {
                                // Otherwise the door steps speed times deltaTime toward the
                                // target, up or down.
                                newPos.y = localPos.y + effectiveDoorOpenSpeed * Time.deltaTime;
                            }
                            else if(myCurY > effectiveOpenHeight)
                            {
                                newPos.y = localPos.y - effectiveDoorOpenSpeed * Time.deltaTime;
                            }
                        }

                        this.slidingMeshObj.transform.localPosition = newPos;

                }
            }
        }

        protected override void SwitchInitialState()
        {
            base.SwitchInitialState();


            if (parentSwitch != null)
            {
                // Silent calls set the starting state without sounds. Because isOpen starts false,
                // the close call for a switch that starts off returns early and leaves the hard
                // blocker as it was in the scene.
                if (parentSwitch.SwitchState)
                {
                    // on
                    this.OpenDoor(silent:true);
                }
                else if (!parentSwitch.SwitchState)
                {
                    // off
                    this.CloseDoor(silent: true);
                }

                // Seeding the last state here keeps Update from reading the starting state as a
                // new edge.
                lastSwitchState = parentSwitch.SwitchState;
            }
        }

        public bool IsOpen
        {
            get
            {
                return this.isOpen;
            }
        }
        bool isOpen;

        public virtual void OpenDoor(bool silent = false)
        {
            // The guard makes repeated opens harmless; the sound plays at this object's position,
            // not the mesh's.
            if (this.isOpen)
            {
                return;
            }

            if(!silent && doorOpenSound != null)
            {
                AudioSource.PlayClipAtPoint(doorOpenSound, gameObject.transform.position);
            }

            if(hardBlockerObj != null)
            {
                // The blocker switches at once, unlike the mesh, which moves over several frames.
                this.hardBlockerObj.SetActive(false);
            }

            this.isOpen = true;
        }

        public virtual void CloseDoor(bool silent = false)
        {
            if (!this.isOpen)
            {
                return;
            }

            if(!silent && doorCloseSound != null)
            {
                AudioSource.PlayClipAtPoint(doorCloseSound, gameObject.transform.position);
            }

            if(hardBlockerObj != null)
            {
                this.hardBlockerObj.SetActive(true);
            }

            this.isOpen = false;
        }

    }
}
