/*
 * Sets the configured stat and the character's total display value on the StatDisplay of a child
 * object. It skips this when no object is set or the stat is None.
 */
using UnityEngine;

public class CharacterStatDisplay : MonoBehaviour, ICharacter {
	[SerializeField]
	private PlayerStat.Type stat;
	[SerializeField]
	private GameObject statObject;

	public void SetCharacter(Character details) {
		if (statObject && stat != PlayerStat.Type.None) {
			var statDisplay = statObject.GetComponent<StatDisplay> ();

			statDisplay.Stat = stat;
			statDisplay.CurrentValue = details.GetTotalStatDisplayValue (stat);
		}
	}
}
