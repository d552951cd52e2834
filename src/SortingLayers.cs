/*
 * String names of sorting layers; each must match a sorting layer defined in the project.
 */
using UnityEngine;

public class SortingLayers
{
	public const string player = "Characters";
	public const string environment_overlay = "Environment Overlay";
	public const string environment_above = "Environment Above";
	public const string environment_below = "Environment Below";
	public const string weapons = "Weapons";
	public const string extras = "Extras";
}
