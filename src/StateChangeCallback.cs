/*
 * Passes each animator state entry to the BattleManager on this object or its parents. The call is
 * handed to GameManager.RegisterUnPauseEvent, and the closure keeps this entry's hash and length.
 */
using UnityEngine;

public class StateChangeCallback : StateMachineBehaviour
{
    private BattleManager controller;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {        
        if (controller == null) 
        {
            controller = animator.gameObject.GetComponentInParent<BattleManager>();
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
