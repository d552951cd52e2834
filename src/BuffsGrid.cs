/*
 * Keeps one pooled grid item for each status effect currently on a Character entity, syncing on
 * each refresh rather than rebuilding. buffRefs maps each effect to its item. refreshStats walks
 * every known status effect asset, creating items for effects that have newly appeared and
 * destroying items for effects that have ended. Each new item receives its effect through a
 * SetUsableItem message.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BuffsGrid : CharacterStatGridUI
{
    #region Reference Objects
    private Dictionary<CharacterStatus.Effect, GameObject> buffRefs;
    #endregion

    #region LifeCycle
    protected override void Awake()
    {
        base.Awake();
        buffRefs = new Dictionary<CharacterStatus.Effect, GameObject>(5);
    }
    #endregion

    protected override void showHelpHover()
    {
        return;
    }

    protected override void refreshStats()
    {
        if (entity is Character)
        {
            var character = (Character)entity;
            // With no effects, the map and the grid are emptied only if something was shown, and
            // the sync is skipped.
            if (character.CurrenStatusEffects.Count == 0)
            {
                if(buffRefs.Count>0)
                {
                    buffRefs.Clear();
                    clearGrid();
                }
                return;
            }

            var characterEffects = character.CurrenStatusEffects.Cast<CharacterStatus>();

            foreach (var effect in AssetFinder.AllStatusEffects)
            {
                var usableItem = characterEffects.FirstOrDefault(e => e.StatusEffect == effect.Status);
                var hasBuff = usableItem!=null;
                var hasRef = buffRefs.ContainsKey(effect.Status);

                // Effects that are present and already shown, or absent and not shown, are left
                // unchanged.
                if (!hasBuff && hasRef)
                {
                    removeItem(effect);
                }
                else if(hasBuff && !hasRef)
                {
                    createItem(effect, usableItem);
                }
            }
        }
    }

    private void removeItem(CharacterStatusAsset effect)
    {
        if (buffRefs.ContainsKey(effect.Status))
        {
            Destroy(buffRefs[effect.Status]);
            buffRefs.Remove(effect.Status);
        }
    }

    private void createItem(CharacterStatusAsset effect, IUsable usableItem)
    {
        if (!buffRefs.ContainsKey(effect.Status))
        {
            var item = addToGrid();
            item.SendMessage("SetUsableItem", usableItem);

            buffRefs.Add(effect.Status, item);
        }
    }
}
