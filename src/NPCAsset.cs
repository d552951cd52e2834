using UnityEngine;

/// <summary>
/// Non-player character definition, loaded from Characters/NPC/; NPCAssembly builds the NPC entity
/// from it.
/// </summary>
public class NPCAsset : ScriptableObject
{
    public string Name;
    public Sprite Avatar;
    /// <summary>
    /// YAML conversation, read by DialogTree.
    /// </summary>
    public TextAsset Dialog;
}
