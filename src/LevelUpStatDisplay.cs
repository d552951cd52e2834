/*
 * A component whose lifecycle methods are all empty, so it adds no behaviour.
 */
using UnityEngine;
using GameEvents;

public class LevelUpStatDisplay : MonoBehaviour
{
    void Awake()
    {
      
    }

    void OnEnable()
    {
        
    }

    void OnDisable()
    {
        
    }

    void Start()
    {

    }
}
