using UnityEngine;

public class HotspotUsed : StateMachineBehaviour
{
    public string objectNameToDisable; // Exact name of the object assigned via the Inspector

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Find looks in the animator's children or follows a relative path. It does not search the
        // whole scene, and a missing name is ignored.
        Transform targetObject = animator.transform.Find(objectNameToDisable);
        if (targetObject != null)
        {
            targetObject.gameObject.SetActive(false); // Disable found child object
        }
    }
}
