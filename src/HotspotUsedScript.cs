/*
 * When the animator leaves the state, clears the HotSpot spawn and selected flags if one is
 * attached, then deactivates the animator's own GameObject.
 */
using UnityEngine;

public class HotspotUsedScript : StateMachineBehaviour
{



    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

        // Set HotSpot bools
        HotSpot hotSpot = animator.GetComponent<HotSpot>();
        if (hotSpot != null)
        {
            hotSpot.SetSpawn(false);
            hotSpot.SetSelected(false);
        }

        animator.gameObject.SetActive(false);
    }



}
