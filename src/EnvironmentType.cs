/*
 * Environment object kinds from Cover to Clutter, with None as zero.
 */
using UnityEngine;

public enum EnvironmentType
{
    None,
    Cover,
    Light,
    Door,
    DoorSide,
    Window,
    Terminal,
    Charge,
    FloorTrigger,
    Exploding,
    Pipe,
    Loot,
    Clutter
}
