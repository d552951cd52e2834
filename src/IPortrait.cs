/*
 * A portrait built from a list of equipment parts.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IPortrait
{
    List<IEquipment> Parts { get; }
}
