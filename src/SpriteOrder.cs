/*
 * Sets this sprite's sorting order from its height once, at Start. It moves the sprite to the
 * "Environment Below" sorting layer when a CoverDestroyedEvent names this GameObject.
 */
using UnityEngine;

public class SpriteOrder : MonoBehaviour
{
    
    private SpriteRenderer sr;

    private void Awake()
    {
        sr = GetComponent<SpriteRenderer>();      
    }

    private void OnEnable()
    {
        GameEvents.Events.instance.AddListener<GameEvents.CoverDestroyedEvent>(onCoverDestroyed);
    }

    private void OnDisable()
    {
        GameEvents.Events.instance.RemoveListener<GameEvents.CoverDestroyedEvent>(onCoverDestroyed);
    }

    private void Start()
    {
        updateSortOrder();
    }   

    private void updateSortOrder()
    {
        const int PIXELS_PER_UNIT = 10;
        if (sr)
        {            
            // Lower objects draw in front: y = 2.34 gives round(-23.4) = -23, and y = -1 gives 10.
            sr.sortingOrder = Mathf.RoundToInt(transform.position.y * -1 * PIXELS_PER_UNIT);
        }
    }

    private void onCoverDestroyed(GameEvents.CoverDestroyedEvent e)
    {
        if(e.Cover == gameObject && sr)
        {
            sr.sortingLayerName = "Environment Below";
        }
    }
}
