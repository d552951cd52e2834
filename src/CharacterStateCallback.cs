/*
 * Passes each animator state entry to the CharacterBattle on this object or its parents. The call
 * is handed to GameManager.RegisterUnPauseEvent instead of being made at once, and the closure
 * keeps this entry's hash and length.
 */
using UnityEngine;

public class CharacterStateCallback : StateMachineBehaviour
{
    private CharacterBattle controller;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {        
        if (controller == null) 
        {
            controller = animator.gameObject.GetComponentInParent<CharacterBattle>();
        }

        if (controller != null) 
        {
            GameManager.RegisterUnPauseEvent(() =>
            { 
                controller.EnterStateCallback(stateInfo.fullPathHash, stateInfo.length);
            });
        }

        base.OnStateEnter(animator, stateInfo, layerIndex);
    }
}
