/*
 * Asset pairing a cursor kind with its texture, sprite and hotspot, which is zero by default.
 */
using UnityEngine;

public class CustomCursorAsset : ScriptableObject {
	public CursorType Type;
	public Texture2D Icon;
	public Sprite Sprite;
	public Vector2 HotSpot = Vector2.zero;

	public enum CursorType {
		Default,
		Attack,
		Interact,
		InteractPressed,
		Talk,
		InteractDisabled,
		TalkDisabled,
		NotWalkable,
		None
	}
}
