/*
 * Throws the character's usable item as a projectile. An AttackEvent with a usable weapon stores
 * the target and raises ThrowItemEvent; a later SpawnThrownItemEvent for this character then
 * starts the delayed spawn. The spawned prefab sits under a child "Usable" object at the spawn
 * point for the character's facing and is fired at the stored target, after which the move is
 * marked completed. Replacing equipment with a usable item swaps the spawn point prefab.
 */
using UnityEngine;
using Rewired;
using System.Collections;
using GameEvents;

public class UsableController : MonoBehaviour, ICharacter
{
    private GameObject parent;

    private Character character = null;
    private UsableItem usable = null;
    private Vector3 target;
    private WeaponSpawnPoint spawnPoint;
    private Move move;
    private bool isThrowing;

    void Awake() {
        // Anchor at the character's origin that holds the spawn point and the thrown objects.
        parent = new GameObject() { name = "Usable" };
        parent.transform.SetParent(transform);
        parent.transform.localPosition = Vector3.zero;
    }

    private void OnEnable()
    {
        Events.instance.AddListener<GameEvents.AttackEvent>(onAttack);
        Events.instance.AddListener<GameEvents.SpawnThrownItemEvent>(onSpawnThrownItem);

        Events.instance.AddListener<GameEvents.ReplaceEquipmentEvent>(onReplaceEquipment);
    }

    private void OnDisable()
    {
        Events.instance.RemoveListener<GameEvents.AttackEvent>(onAttack);
        Events.instance.RemoveListener<GameEvents.SpawnThrownItemEvent>(onSpawnThrownItem);

        Events.instance.RemoveListener<GameEvents.ReplaceEquipmentEvent>(onReplaceEquipment);
    }

    /// <summary>
    /// Acts only when the item changes. The old spawn point is destroyed and the new item's spawn
    /// point, if it has one, is created inactive under the anchor.
    /// </summary>
    public void SetUpUsable(UsableItem usable) {
        if (this.usable != usable) {
            if (spawnPoint != null && spawnPoint.gameObject) Destroy(spawnPoint.gameObject);

            this.usable = usable;

            if (usable.SpawnPointPrefab != null) {
                GameObject obj = instantiatePrefab(usable.SpawnPointPrefab, parent.transform);
                spawnPoint = obj.GetComponent<WeaponSpawnPoint>();
            }
        }
    }

    /// <summary>
    /// Returns null for a null prefab. The copy keeps the prefab's name, sits at the parent's
    /// origin and stays inactive unless startActive is true.
    /// </summary>
    private GameObject instantiatePrefab(GameObject prefab, Transform parent, bool startActive = false)
    {
        GameObject instance = null;

        if (prefab != null)
        {
            instance = Instantiate(prefab);
            instance.name = prefab.name;
            instance.transform.SetParent(parent, false);
            instance.transform.localPosition = Vector3.zero;
            instance.SetActive(startActive);
        }

        return instance;
    }

    void onReplaceEquipment(ReplaceEquipmentEvent e) {
        if (character == e.Character && e.ToAdd is UsableItem) {
            SetUpUsable((UsableItem)e.ToAdd);
        }
    }

    void onSpawnThrownItem(SpawnThrownItemEvent e) {
        if (character == e.Character) {
            ThrowItem(e.Delay);
        }
    }

    void onAttack(AttackEvent e) {
        if (character == e.Attacker && e.Attacker.Weapon is UsableItem) {
            UseItem(e.Move);
        }
    }

    public void UseItem(Move move) {
        SetUpUsable((UsableItem)move.Mover.Weapon);
        this.move = move;
        UseItem(move.Target);
    }

    /// <summary>
    /// Only stores the target and announces the throw; the projectile appears when
    /// SpawnThrownItemEvent arrives.
    /// </summary>
    public void UseItem(Vector3 target)
    {
        this.target = target;
        Events.instance.Raise(new PlayVoiceClipEvent { Character = character, Phrase = VoicePack.Phrase.Throw });
        Events.instance.Raise(new ThrowItemEvent { Character = character });
    }

    /// <summary>
    /// Ignored when there is no item or while a throw is running. The coroutine takes the target
    /// stored at the time of the call.
    /// </summary>
    public void ThrowItem(float length)
    {
        if (usable != null && !isThrowing) {
            StartCoroutine(throwItemDelayed(length, target));
        }
    }

    /// <summary>
    /// Spawns the item at half the given delay. If the prefab has an IProjectile, it waits for that
    /// projectile's Fire coroutine before completing the move. isThrowing covers the whole
    /// sequence, so throw requests that arrive meanwhile are dropped.
    /// </summary>
    IEnumerator  throwItemDelayed(float delay, Vector3 target) {
        isThrowing = true;
        SoundManager.PlayClip(usable.UseClip);
        yield return new WaitForSeconds(delay/2f);
        if (usable != null && usable.Prefab != null) {
            GameObject newObj = Instantiate(usable.Prefab);

            newObj.transform.parent = parent.transform;
            newObj.transform.localPosition = spawnPoint.GetSpawnLocation(character.Facing);
            var projectile = newObj.GetComponent<IProjectile>();
            if (projectile != null) {
                projectile.SetEquipment(usable);
                projectile.SetEntity(character);
                yield return StartCoroutine(projectile.Fire(target, 0f));
            }
        }
        // Marked even when no prefab or projectile was spawned.
        if (move != null) {
            move.Completed = true;
        }
        isThrowing = false;
    }

    void throwItem() {

    }

    public void SetCharacter(Character details)
    {
        character = details;
    }
}
