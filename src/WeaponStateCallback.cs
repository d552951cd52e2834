/*
 * Forwards each animator state entry to the nearest WeaponController on this object or its
 * parents, with the state's full path hash and length. It searches again on each entry while none
 * is found.
 */
using UnityEngine;

public class WeaponStateCallback : StateMachineBehaviour
{
    private WeaponController controller;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {        
        if (controller == null) 
        {
            controller = animator.gameObject.GetComponentInParent<WeaponController>();
        }

        if (controller != null)
        {
            controller.EnterStateCallback(stateInfo.fullPathHash, stateInfo.length);
        }

        base.OnStateEnter(animator, stateInfo, layerIndex);
    }


}
