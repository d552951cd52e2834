/*
 * Pins a RectTransform's anchoredPosition to the serialized position, restoring it in any frame
 * where it differs beyond Utils.Approximately.
 */
using UnityEngine;

public class MaintainPosition : MonoBehaviour
{
    [SerializeField] private Vector2 position;

    private RectTransform rt;
    void Awake()
    {
        rt = GetComponent<RectTransform>();
    }

    void Update()
    {
        if (!Utils.Approximately(rt.anchoredPosition, position))
            rt.anchoredPosition = position;
    }
}
