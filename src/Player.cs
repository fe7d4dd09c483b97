/*
 * Animator state behaviour with no overridden callbacks; it adds no behaviour.
 */
using UnityEngine;

public class Player : StateMachineBehaviour
{
 
}
