/*
 * Forwards each entry into an animator state to the nearest AnimationController on this object or
 * its parents. It passes the state's full path hash and clip length, and searches again on each
 * entry until one is found.
 */
using UnityEngine;

public class AnimationStateCallback : StateMachineBehaviour
{
    private AnimationController controller;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {        
        if (controller == null) 
        {
            controller = animator.gameObject.GetComponentInParent<AnimationController>();
        }

        if (controller != null) 
        {
            controller.EnterStateCallback(stateInfo.fullPathHash, stateInfo.length);
        }

        base.OnStateEnter(animator, stateInfo, layerIndex);
    }
}
