/*
 * Keeps a wheel rigidbody that trails its skateboard without being parented to it. Awake records
 * the wheel's offset from the board and then unparents it. Each physics step copies the board's
 * rotation and, while the board is not airborne, removes the part of the wheel's velocity that
 * lies along a friction direction turned by the current steering angle. Teleport and forced-move
 * calls put the wheel back at the recorded offset and match the board's velocity. Ground checks
 * cast a ray down the wheel's own up axis, and every non-trigger collision is passed to the
 * board's trick handler.
 */
using UnityEngine;

namespace Skatebirb.SkateControl
{
    public class ApplyAnisotropicFriction : MonoBehaviour
    {
        private Rigidbody rigidRef;

        [SerializeField]
        private Vector3 frictionDirection = Vector3.zero;

        [SerializeField]
        private ApplyMovement ourMovement;

        [SerializeField]
        private float friction;

        [SerializeField]
        private bool rearWheel;

        public Rigidbody OurRigidbody => rigidRef;

        public bool IsGrounded
        {
            get
            {
                if (ourMovement == null) return false;
                if (ourMovement.OurSkateboard == null) return false;

                // The ray reaches only IsOnAirDis and tests only the GroundsAgainst layers, and
                // trigger colliders are ignored, so a trigger volume never counts as ground.
                return Physics.Raycast(transform.position, -transform.up,
                    ourMovement.OurSkateboard.IsOnAirDis, (int)ourMovement.OurSkateboard.GroundsAgainst, QueryTriggerInteraction.Ignore);
            }
        }

        public bool IsGroundedOn(out RaycastHit hitInfo)
        {
            if (ourMovement == null)
            {
                hitInfo = default(RaycastHit);
                return false;
            }
            if (ourMovement.OurSkateboard == null)
            {
                hitInfo = default(RaycastHit);
                return false;
            }

            return Physics.Raycast(transform.position, -transform.up, out hitInfo,
                ourMovement.OurSkateboard.IsOnAirDis, (int)ourMovement.OurSkateboard.GroundsAgainst, QueryTriggerInteraction.Ignore);
        }

        /// <summary>
        /// rigidRef is filled by GetComponent in Awake, so without a Rigidbody these wrappers
        /// return false, zero or Discrete and ignore any value set.
        /// </summary>
        public bool IsKinematic
        {
            get
            {
                if (rigidRef == null) return false;
                return rigidRef.isKinematic;
            }
            set
            {
                if (rigidRef == null) return;
                rigidRef.isKinematic = value;
            }
        }

        public Vector3 Velocity
        {
            get
            {
                if (rigidRef == null) return Vector3.zero;
                return rigidRef.velocity;
            }
            set
            {
                if (rigidRef == null) return;
                rigidRef.velocity = value;
            }
        }

        public Vector3 AngularVelocity
        {
            get
            {
                if (rigidRef == null) return Vector3.zero;
                return rigidRef.angularVelocity;
            }
            set
            {
                if (rigidRef == null) return;
                rigidRef.angularVelocity = value;
            }
        }

        public CollisionDetectionMode CollisionType
        {
            get
            {
                if (rigidRef == null) return CollisionDetectionMode.Discrete;
                return rigidRef.collisionDetectionMode;
            }
            set
            {
                if (rigidRef == null) return;
                rigidRef.collisionDetectionMode = value;
            }
        }

        /// <summary>
        /// This offset is in board space and is rotated by the board's rotation to rebuild the
        /// wheel's world position. For example, an offset of (0,0,0.4) with identity rotation and
        /// the board at (10,0,0) gives (10,0,0.4).
        /// </summary>
        Vector3 offsetFromBoard = Vector3.zero;
        /// <summary>
        /// Unlike BoardForciblyMoved, this writes position and rotation directly. Spin is cleared
        /// and velocity copied from the board so the wheel keeps moving with the board.
        /// </summary>
        public void BoardTeleported(Vector3 teleToPos, Quaternion teleToRot)
        {
            rigidRef.position = (teleToRot * offsetFromBoard) + teleToPos;
            rigidRef.rotation = teleToRot;

            rigidRef.angularVelocity = Vector3.zero;
            rigidRef.velocity = ourMovement.OurSkateboard.RigidBody.velocity;
        }

        /// <summary>
        /// MovePosition and MoveRotation move the body during the next physics step rather than
        /// placing it at once.
        /// </summary>
        public void BoardForciblyMoved(Vector3 movedToPos, Quaternion movedToRot)
        {
            rigidRef.MovePosition((movedToRot * offsetFromBoard) + movedToPos);
            rigidRef.MoveRotation(movedToRot);

            rigidRef.angularVelocity = Vector3.zero;
            rigidRef.velocity = ourMovement.OurSkateboard.RigidBody.velocity;
        }

        #region Unity Calls

        void Awake()
        {
            rigidRef = GetComponent<Rigidbody>();

            // The offset must be read before unparenting, because after that localPosition holds a
            // world position.
            offsetFromBoard = gameObject.transform.localPosition;
            gameObject.transform.parent = null;
        }

        void FixedUpdate()
        {
            // Rotation is copied every step, airborne or not, so the wheel always stays aligned
            // with the deck.
            rigidRef.MoveRotation(ourMovement.OurSkateboard.RigidBody.rotation);

            if (ourMovement.OurSkateboard.IsOnAir == false)
            {
                // Using the absolute speed gives the same steering angle when rolling backwards.
                float curSteering = ourMovement.OurSkateboard.Movement.GetCurSteeringAngle(Mathf.Abs(ourMovement.OurSkateboard.LocalSpeed));
                // The rear wheel turns by the opposite angle.
                if (rearWheel) curSteering = -curSteering;

                Vector3 axis = ourMovement.OurSkateboard.RigidBody.rotation * Vector3.up;

                Quaternion steeredRotation = Quaternion.AngleAxis(curSteering, axis) * ourMovement.OurSkateboard.RigidBody.rotation;
                // Friction is added straight to velocity rather than applied as a force.
                rigidRef.velocity += CalculateFriction(steeredRotation, rigidRef.velocity, frictionDirection, friction);
            }
        }

        private void OnCollisionEnter(Collision collision)
        {
            if (collision.collider == null) return;
            if (collision.collider.isTrigger) return;

            if(collision.rigidbody == null)
            {
                // The contact impulse divided by the step time gives an average force. It is
                // pushed back only against colliders without a rigidbody, and spin is cleared.
                Vector3 totalImpactVector = collision.impulse / Time.deltaTime;

                rigidRef.AddForce(-totalImpactVector, ForceMode.Force);
                rigidRef.angularVelocity = Vector3.zero;
            }

            ourMovement.OurSkateboard.Trick.HitSomething(collision);
        }
        #endregion

        #region Math Operations
        /// <summary>
        /// Returns a velocity change that cancels a fraction of the motion along the rotated
        /// direction. For example, direction (1,0,0), identity rotation, velocity (3,0,5) and
        /// friction 0.5 give a projection of (3,0,0) and a result of (-1.5,0,0). A friction of 1
        /// removes that component entirely, and a zero direction projects to zero, so nothing
        /// changes.
        /// </summary>
        public static Vector3 CalculateFriction(Quaternion wheelRotation, Vector3 velocity, Vector3 frictionDirection, float friction)
        {
            Vector3 xz = wheelRotation * frictionDirection;

            Vector3 projected = Vector3.Project(velocity, xz);
            return (-projected * friction);
        }
        #endregion
    }
}
