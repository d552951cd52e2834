/*
 * Plays a mask animation for exactly the length of its "Mask" clip. Fire sets the Mask bool, waits
 * the clip time reported by Utils.GetAnimationTime, and then clears the bool, ignoring both the
 * target and the duration it is given. Disabling the object also clears the bool.
 */
using UnityEngine;

public class ProjectileMask : MonoBehaviour, IProjectile
{
    [SerializeField]
    private Animator maskAnim;

    /// <summary>
    /// The write is skipped when there is no animator or it is not initialized yet, so setting the
    /// bool early does nothing.
    /// </summary>
    bool fire { set { if (maskAnim != null && maskAnim.isInitialized) { Debug.Log("set mask animation " + value); maskAnim.SetBool("Mask", value); } } }

    void Awake()
    {
        if (maskAnim == null)
        {
            maskAnim = GetComponentInChildren<Animator>();
        }
    }

    private void OnEnable()
    {
    }
    private void OnDisable()
    {
        fire = false;
    }

    public System.Collections.IEnumerator Fire(Vector3 target, float duration)
    {
        Debug.Log("show projectile mask");
        fire = true;
        yield return new WaitForSeconds(Utils.GetAnimationTime(maskAnim, "Mask"));
        fire = false;
    }
    public void SetEntity(IEntity entity) { }
    public void SetEquipment(IEquipment equipment) { }
}
