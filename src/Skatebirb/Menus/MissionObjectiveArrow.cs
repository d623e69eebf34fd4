/*
 * Turns the object to face a target Transform handed to it by MissionManager. Turning is capped at
 * a fixed angular speed. When no mission is active or the target is missing or inactive, it clears
 * its target, asks MissionManager to assign one, and deactivates itself until PointAtThis gives it
 * a target again.
 */
using UnityEngine;
using Skatebirb.Managers;

namespace Skatebirb.Menus
{
    public class MissionObjectiveArrow : MonoBehaviour
    {
        private Transform ourPointAt;
        private const float MaxDegreesTurnPerSec = 360f;

        // Update is called once per frame
        void Update()
        {
            if(MissionManager.MissionActive == false)
            {
                // Clearing the target here sends the object into the reassign-and-hide branch
                // below on the same frame.
                ourPointAt = null;
            }

            // An inactive target counts as missing, so the arrow never points at something that is
            // not in play.
            if(ourPointAt == null || ourPointAt.gameObject == null || !ourPointAt.gameObject.activeInHierarchy)
            {
                MissionManager.AssignObjectArrow(this);
                this.gameObject.SetActive(false);
                return;
            }
            Vector3 dirToTarget = (ourPointAt.position - this.transform.position).normalized;
            // RotateTowards limits each frame's turn; at 60 frames per second, 360 degrees per
            // second allows 6 degrees a frame.
            base.gameObject.transform.rotation = Quaternion.RotateTowards(this.transform.rotation, Quaternion.LookRotation(dirToTarget), MissionObjectiveArrow.MaxDegreesTurnPerSec * Time.deltaTime);
        }

        /// <summary>
        /// Update does not run while the object is inactive, so activating it here is what resumes
        /// turning toward a new target; a null target hides it.
        /// </summary>
        public void PointAtThis(Transform newPointAt)
        {
            ourPointAt = newPointAt;
            if(ourPointAt != null)
            {
                if(!gameObject.activeSelf)
                {
                    gameObject.SetActive(true);
                }
            }
            else if(gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
