/*
 * Activates the assigned hotspot object when its animator state starts and, only if disableOnExit
 * is set, deactivates it when the state ends; each change is logged with the state's short name
 * hash.
 */
using UnityEngine;

public class SpawnHotspot : StateMachineBehaviour
{
    [Tooltip("The GameObject to enable when entering this animation state.")]
    public GameObject hotspotObject;

    [Tooltip("If true, the object will be disabled when exiting this state.")]
    public bool disableOnExit = false;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (hotspotObject != null)
        {
            hotspotObject.SetActive(true);
            Debug.Log($"[SpawnHotspot] Enabled {hotspotObject.name} on state enter: {stateInfo.shortNameHash}");
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // With disableOnExit false the object stays active after the state ends.
        if (disableOnExit && hotspotObject != null)
        {
            hotspotObject.SetActive(false);
            Debug.Log($"[SpawnHotspot] Disabled {hotspotObject.name} on state exit: {stateInfo.shortNameHash}");
        }
    }
}
