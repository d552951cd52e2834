/*
 * Destructible environment object with its asset, settable health and a state-based sprite lookup.
 */
using UnityEngine;

public interface IDestructible
{
    EnvironmentAsset Asset { get; }
    int Health { get; set; }
    int HealthMax { get; }

    Sprite GetStateSprite(Sprite currentSprite);
    
}
