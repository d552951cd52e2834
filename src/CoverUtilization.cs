/*
 * Cover use levels None, Flanked, Half and Full, as values 0 to 3.
 */
using UnityEngine;

public enum CoverUtilization
{
    None,
    Flanked,
    Half,
    Full
}
