/*
 * Passes one character to every object in displays; each display needs a SetCharacter receiver.
 */
using UnityEngine;

public class CharacterEcho : MonoBehaviour
{
	[SerializeField]
	private GameObject[] displays;

	public void SetCharacter(Character character)
	{
		foreach(GameObject display in this.displays)
		{
			display.SendMessage("SetCharacter", character);
		}
	}
}
