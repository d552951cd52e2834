/*
 * Cover strengths from None through Heavy, as values 0 to 3.
 */
using UnityEngine;

public enum CoverType
{
    None,
    Light,
    Medium,
    Heavy
}
