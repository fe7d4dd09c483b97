/*
 * Flags the GameDirector ready for the user while this animator state is active: set on enter,
 * cleared on exit.
 */
using UnityEngine;

public class ReadyStateBehaviour : StateMachineBehaviour
{
    private GameDirector gameDirector;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The lookup is cached, so the scene search runs only until a director is found.
        if (gameDirector == null)
        {
            gameDirector = Object.FindObjectOfType<GameDirector>();
        }

        if (gameDirector != null)
        {
            gameDirector.SetReadyForUser(true);
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (gameDirector != null)
        {
            gameDirector.SetReadyForUser(false);
        }
    }
}
