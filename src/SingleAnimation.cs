/*
 * Passes animation parameter calls to a serialized Animator and, after each frame's updates, sets
 * the sprite's sorting order from its height, so sprites lower on screen draw in front.
 */
using UnityEngine;

public class SingleAnimation : MonoBehaviour, ICharacterAnimation, ISpriteSorting
{
    [SerializeField]
    private Animator anim;

    private SpriteRenderer sr;

    private void Awake()
    {
        sr = anim.gameObject.GetComponent<SpriteRenderer>();
    }

	private void LateUpdate () {
        SetSortingOrder();
    }

    public void SetSortingOrder()
    {
        // The cast truncates toward zero: y 3.7 gives order -3, and y -2.5 gives order 2.
        sr.sortingOrder = -1 * (int)transform.position.y;
    }

    public void SetAnimationSpeed(float speed)
    {
        anim.speed = speed;
    }

    public void SetBool(string name, bool value)
    {
        anim.SetBool(name, value);
    }

    public void SetFloat(string name, float value)
    {
        anim.SetFloat(name, value);
    }

    public void SetInteger(string name, int value)
    {
        anim.SetInteger(name, value);
    }

    public bool GetBool(string name)
    {
        return anim.GetBool(name);
    }

    public float GetFloat(string name)
    {
        return anim.GetFloat(name);
    }

    public int GetInteger(string name)
    {
        return anim.GetInteger(name);
    }
}
