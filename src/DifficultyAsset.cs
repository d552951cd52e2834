/*
 * Holds data for a difficulty, including the map area count used to size objective paths, and
 * exposes it through IDisplay with empty description and help.
 */
using UnityEngine;

public class DifficultyAsset : ScriptableObject, IDisplay
{
	public string Name;
	public Sprite Icon;
	public Mission.Difficulty Difficulty;
	public int MapAreaCount;
	public Vector2 EasyLevelRange;
	public Vector2 NormalLevelRange;
	public Color Color = Color.white;

	public string NameDisplay => Name;

	public string DescriptionDisplay => "";

	public string HelpDisplay => "";

	public Sprite IconDisplay => Icon;

	public Sprite IconLargeDisplay => Icon;

	public Color ColorDisplay => Color;
}
