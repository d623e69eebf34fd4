/*
 * Gives other code one access point to a skateboard: its rigidbody, rider, movement, trick and
 * combo components, wheel friction and truck transforms, speed and grounding queries, state
 * changes such as bailing, lipping and grinding, and physics operations. Callers read state
 * through the properties and act through methods such as Bail, AttemptToGrind, ApplyVelocityChange
 * and Teleport.
 */
using UnityEngine;

namespace Skatebirb
{
    public interface ISkateboardGateway
    {
        Camera.SkateCamStateBrain SkateCamera { get; }
        public Birbs.BoardDecorator OurDecorator { get; }
        public Rigidbody RigidBody { get; }
        public Gameplay.Skater Rider { get; }
        public SkateControl.ApplyMovement Movement { get; }
        public SkateControl.PlayTrick Trick { get; }
        public SkateControl.ComboHistory Combo { get; }
        Vector3 RelFrontLipForcePosition { get; }
        Vector3 RelFrontTruckForcePosition { get; }
        Vector3 RelBackTruckForcePosition { get; }
        Vector3 RelBackLipForcePosition { get; }
        Vector3 PushingTruckForcePosition { get; }
        LayerMask GroundsAgainst { get; }

        SkateControl.ApplyAnisotropicFriction WheelFrontRight { get; }
        SkateControl.ApplyAnisotropicFriction WheelFrontLeft { get; }
        SkateControl.ApplyAnisotropicFriction WheelRearRight { get; }
        SkateControl.ApplyAnisotropicFriction WheelRearLeft { get; }
        Transform TruckRear { get; }
        Transform TruckFront { get; }
        Transform RelativeFrontTruck { get; }
        Transform RelativeRearTruck { get; }

        float Speed { get; } //the speed of the board
        float LocalSpeed { get; } //the speed of the board on its forward axis
        float FlatSpeed { get; } //the speed of the board on its x and z axes
        Vector3 Velocity { get; }
        Vector3 LocalVelocity { get; }
        Vector3 FlatVelocityDir { get; }
        float HeightOffGround { get; }
        float IsOnAirDis { get; }
        bool IsOnAir { get; }
        /// <summary>
        /// Returns whether the board is grounded and hands back the first raycast hit found, so
        /// callers can inspect the surface it is on.
        /// </summary>
        bool IsGroundedOn(out RaycastHit firstHitFound);
        bool AllWheelsGrounded { get; }
        bool IsRelativeFrontTruckOnAir { get; }
        bool IsRelativeRearTruckOnAir { get; }
        bool IsDeckObstructed { get; }
        RaycastHit LastScrapeHit {get;}
        bool IsScrapingSides { get; }
        bool IsScrapingNoseTail { get; }

        /// <summary>
        /// Lets code that is not a MonoBehaviour run coroutines on the board; keep the returned
        /// Coroutine to pass to StopAsync.
        /// </summary>
        Coroutine StartAsync(System.Collections.IEnumerator coroutine);
        void StopAsync(Coroutine coroutine);

        //methods of changing state
        float LastBailedTime { get; }
        bool RiderBailed { get; }
        void Bail();
        void GetBackUp();
        void MountBoard();
        /// <summary>
        /// Each Attempt method returns a bool saying whether the attempt succeeded, so a caller can
        /// try another action when it returns false.
        /// </summary>
        bool AttemptToLipOrGrind();
        bool AttemptToGrind();
        bool AttemptToLip();
        bool AttemptToFliptrick(string trickToPlay);
        bool AttemptToGrab(string trickToPlay);
        void ResetWheelsToUnderBoard();
        void ResetWheelVelocityToBoard();

        //methods of changing physics
        void ApplyAcceleration(Vector3 acceleration);
        void ApplyVelocityChange(Vector3 velocityChange);
        void MoveTo(Vector3 pos, Quaternion rot);
        /// <summary>
        /// Both flags default to false, so Teleport(pos, rot) is the same as passing false for
        /// backwardsOnBoard and rollingBackwards.
        /// </summary>
        void Teleport(Vector3 pos, Quaternion rot, bool backwardsOnBoard = false, bool rollingBackwards = false);
        void SaveResetPosition(bool silent = false);
        /// <summary>
        /// Returns the board to the position kept by SaveResetPosition; both flags default to
        /// false.
        /// </summary>
        void TeleportToResetPosition(bool gettingUpWasBlocked = false, bool resetByDenialZone = false);
        void SetVelocity(Vector3 newVel);
        void SetAngularVelocity(Vector3 newAngularVel);
        bool IsKinematic();
        void SetKinematic(bool isKinematic);
        /// <summary>
        /// Maps a FootPositions value to a transform; note that FootPositions.Invalid is that
        /// enum's default value.
        /// </summary>
        Transform GetFootPosition(Gameplay.FootPositions footPosition);
    }
}
