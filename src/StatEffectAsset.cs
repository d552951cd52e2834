/*
 * The ID is the asset object's own name, not the Name field.
 */
using UnityEngine;

public class StatEffectAsset : ScriptableObject {
	public string Name;
	[TextArea(3, 5)]
	public string Description;

	public string ID {
		get {
			return name;
		}
	}
}
