/*
 * Holds display data for a faction and exposes it through IDisplay with no help text and a fixed
 * bright blue colour; ToString gives the name.
 */
using UnityEngine;

public class FactionAsset : ScriptableObject, IDisplay
{
	public string Name;

	public string Description;

	public Character.Faction Faction;

	public Sprite Icon;

	public Sprite IconLarge;

	public string NameDisplay => Name;

	public string DescriptionDisplay => Description;

	public string HelpDisplay => "";

	public Sprite IconDisplay => Icon;

	public Sprite IconLargeDisplay => IconLarge;

	public Color ColorDisplay => GameColors.BlueBright;

	public override string ToString()
	{
		return Name;
	}
}
