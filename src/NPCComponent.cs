/*
 * Builds an NPC entity from the serialized asset at start and hands it to the GameObject's
 * components through SetEntity. It exposes the entity's visibility to the fog system as clipping
 * and announces itself with FogToggleClippingEvent on start and on destroy.
 */
using UnityEngine;
using FogSystem;

public class NPCComponent : MonoBehaviour, IFogClipped
{
    [SerializeField] private NPCAsset Asset;
    IEntity npc;
    bool hasBeenSeen;

    void Start()
    {
        if (Asset != null) {
            var data = new NPCAssembly
            {
                Asset = this.Asset,
                Object = this.gameObject
            };
            npc = data.GetNPCCharacter();
            gameObject.SendMessage("SetEntity", npc);
        }

        if (npc != null && (GameManager.IsTitleScene || GameManager.IsDemoScene))
        {
            // Title and demo scenes show NPCs regardless of fog.
            IsClipped = false;
        }

        GameEvents.Events.instance.Raise(new GameEvents.FogToggleClippingEvent { Clipped = this });
    }

    private void OnDestroy()
    {
        GameEvents.Events.instance.Raise(new GameEvents.FogToggleClippingEvent { Clipped = this });
    }

    public bool IsClipped
    {
        get
        {
            // Clipped is the inverse of the entity's visibility. Both accessors need npc, which is
            // built only when Asset is set.
            return !npc.IsVisible;
        }
        set
        {
            npc.IsVisible = !value;
        }
    }
    public Vector3 Center
    {
        get
        {
            return transform.position;
        }
    }
}
