/*
 * Quest item definition asset whose ID is its object name.
 */
using UnityEngine;

public class QuestItemAsset : ScriptableObject
{

	public string ID
	{
		get { return this.name; }
	}
	public string Name;
	public string Description;
	public Sprite Icon;
}
