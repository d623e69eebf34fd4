/*
 * Each time an animator enters a state that carries this behaviour, its wing fold value is copied
 * into the BirdAnimState on the same object, so other scripts can read the current wing pose.
 */
using UnityEngine;

namespace Skatebirb.Animation
{
    public class BirdAnimState:MonoBehaviour
    {
        public WingFoldState.WingFoldStates wingFoldState;
    }
    public class WingFoldState:StateMachineBehaviour
    {
        public enum WingFoldStates
        {
            Folded,
            VeryFolded,
            Extended
        }

        public WingFoldStates foldState;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            BirdAnimState animState = animator.GetComponent<BirdAnimState>();
            // Animators with no BirdAnimState are skipped.
            if(animState != null)
            {
                animState.wingFoldState = foldState;
            }
        }
    }
}
