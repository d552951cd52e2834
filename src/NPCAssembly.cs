using UnityEngine;

/// <summary>
/// Builds the entity of a non-player character from its asset and scene object.
/// </summary>
public class NPCAssembly
{
    public NPCAsset Asset;
    public GameObject Object;

    public IEntity GetNPCCharacter()
    {
        return new NPC
        {
            Asset = Asset,
            Object = Object
        };
    }
}
