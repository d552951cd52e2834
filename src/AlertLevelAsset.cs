/*
 * Holds data for an alert level and exposes it through IDisplay, upper-casing the name and reusing
 * Description as help and Icon for both sizes.
 */
using UnityEngine;

public class AlertLevelAsset : ScriptableObject, IDisplay
{
	public string Name;
	[TextArea(2, 4)]
	public string Description;
	public Sprite Icon;
	public AlertLevel AlertLevel;
	public Color Color;

	public string NameDisplay => Name.ToUpper();

	public string DescriptionDisplay => Description;

	public string HelpDisplay => Description;

	public Sprite IconDisplay => Icon;

	public Sprite IconLargeDisplay => Icon;

	public Color ColorDisplay => Color;
}
