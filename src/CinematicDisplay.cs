/*
 * A MonoBehaviour whose Unity lifecycle methods are all empty, so it adds no behaviour.
 */
using TMPro;
using UnityEngine;

public class CinematicDisplay : MonoBehaviour
{
    private void Awake()
    {
    }
    private void OnEnable()
    {
    }
    private void OnDisable()
    {
    }

    private void Start()
    {

    }
}
