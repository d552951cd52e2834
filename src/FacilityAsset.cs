/*
 * Describes a kind of facility with its theme, room set, factions and room elements; Random and
 * Chance are plain data here, and ID is the asset's object name.
 */
using UnityEngine;

public class FacilityAsset : ScriptableObject
{
	public enum Type
	{
		None,
		Start,
		Exit,
		Medical,
		Storage,
		Servers,
		Farm,
		Power,
		Refinery,
		Assembly,
		Industrial,
		Residential,
		Unknown,
		Cavern,
		Temple,
		Building
	}

	public string Name;
	public string Description;
	public Type FacilityType;
	public Sprite Icon;
	public Sprite FacilityIcon;
	public ThemeAsset Theme;
	public RoomSetAsset RoomSet;
	public Character.Faction[] Factions;
	public RoomElementsAsset[] Elements;
	public bool Random;
	public int Chance;

	public string ID => base.name;
}
