/*
 * Builds and drives a stack of Animators, one per equipment type of a character, and keeps the
 * character's draw order in step with its height on screen. Awake creates an animators child
 * carrying a SortingGroup on the Characters layer. SetCharacter then creates an animator for each
 * equipment part that has a sprite, reorders them and scales the blob shadow. The
 * ICharacterAnimation setters send each parameter to every animator, while the getters read only
 * one. The sorting order is recomputed at Start, every frame while the character moves, and when
 * this character finishes a move, dies or is revived.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

public class CharacterLayers : MonoBehaviour, ICharacterAnimation, ICharacter
{
	[SerializeField]
	private GameObject animatorPrefab;

    [SerializeField]
    private Transform blobShadow;

	GameObject parent;

	/// <summary>
	/// Holds at most one animator per equipment type; setUpLayers skips any part whose type already
	/// has one.
	/// </summary>
	private Dictionary<EquipmentType, Animator> animators;

	private Character character;

    private SortingGroup sortingGroup;
    private Transform sortTransform;

    void Awake()
	{
		this.animators = new Dictionary<EquipmentType, Animator>();
		
		this.parent = new GameObject("animators");
		this.parent.transform.SetParent(this.transform);
		this.parent.transform.localPosition = Vector3.zero;

        // The SortingGroup sits on the child, so all layer renderers sort together as one unit
        // against other characters.
        this.sortingGroup = UIUtils.GetOrAddComponent<SortingGroup>(this.parent);
        this.sortingGroup.sortingLayerName = "Characters";
        this.sortTransform = this.transform;
    }

    void OnEnable()
	{
        GameEvents.Events.instance.AddListener<GameEvents.DeathEvent>(onDeath);
        GameEvents.Events.instance.AddListener<GameEvents.ReviveEvent>(onRevive);
        GameEvents.Events.instance.AddListener<GameEvents.CoverDestroyedEvent>(onCoverDestroyed);
        GameEvents.Events.instance.AddListener<GameEvents.MoveCompletedEvent>(onMoveCompleted);
        GameEvents.Events.instance.AddListener<GameEvents.TurretActivatedEvent>(onTurretActivated);
    }

	void OnDisable()
	{
        GameEvents.Events.instance.RemoveListener<GameEvents.DeathEvent>(onDeath);
        GameEvents.Events.instance.RemoveListener<GameEvents.ReviveEvent>(onRevive);
        GameEvents.Events.instance.RemoveListener<GameEvents.CoverDestroyedEvent>(onCoverDestroyed);
        GameEvents.Events.instance.RemoveListener<GameEvents.MoveCompletedEvent>(onMoveCompleted);
        GameEvents.Events.instance.RemoveListener<GameEvents.TurretActivatedEvent>(onTurretActivated);
    }

    private void Start()
    {
        this.updateSortOrder();
    }

    private void LateUpdate()
    {
        // Skipped while the character stands still; in that case the event handlers below refresh
        // the order.
        if(character != null && character.IsMoving)
            this.updateSortOrder();
    }

    private void updateSortOrder()
    {
        // Needs the character set before Start. For example, y = 2.34 gives round(-23.4) = -23; a
        // living character gets -22 and a dead one -24, so the dead one draws behind a living one
        // at the same height, and lower positions draw in front.
        this.sortingGroup.sortingOrder = Mathf.RoundToInt(sortTransform.position.y * -10f) - (character.Dead ? 1 : -1);
    }
    
    private void onMoveCompleted(GameEvents.MoveCompletedEvent e)
    {
        if(e.Character == this.character)
        {
            this.updateSortOrder();
        }
    }

    private void onCoverDestroyed(GameEvents.CoverDestroyedEvent e)
    {

        // Applies only when this object itself is the destroyed cover, which then drops to the
        // Environment Below layer.
        if (e.Cover == gameObject)
        {
            sortingGroup.sortingLayerName = "Environment Below";
        }
    }

    private void onDeath(GameEvents.DeathEvent e)
    {
        if(e.Character == character)
        {
            this.updateSortOrder();
        }
    }

    private void onRevive(GameEvents.ReviveEvent e)
    {
        if(e.Character == this.character)
        {
            this.updateSortOrder();
        }
    }

    private void onTurretActivated(GameEvents.TurretActivatedEvent e)
    {
        // Undoes the Environment Below layer that SetCharacter gives turrets.
        if(e.Character == character && character.CompareTag("Turret"))
        {
            sortingGroup.sortingLayerName = "Characters";
        }
    }

    private void setUpLayers()
	{
		foreach(IEquipment equip in this.character.Parts)
		{
			if(!this.animators.ContainsKey(equip.Type))
			{

				// A part without a sprite gets no animator but can still get a prefab below.
				if(!string.IsNullOrEmpty(equip.SpriteID))
				{
					GameObject animator = GameObject.Instantiate(this.animatorPrefab);
					animator.transform.localScale = this.character.SpriteScale;
					// RequireReceiver means the animator prefab must handle SetCharacter, SetType
					// and SetItem, or Unity reports an error.
					animator.SendMessage("SetCharacter", this.character, SendMessageOptions.RequireReceiver);
					animator.SendMessage("SetType", equip.Type, SendMessageOptions.RequireReceiver);
					animator.transform.SetParent(this.parent.transform);
					animator.transform.localPosition = Vector3.zero;
                    this.animators.Add(equip.Type, animator.GetComponent<Animator>());

					animator.SendMessage("SetItem", equip, SendMessageOptions.RequireReceiver);
				}
                // Weapon prefabs are skipped. Other prefabs attach to this transform rather than
                // to the animators child, so they sit outside the SortingGroup.
                if(equip.Type != EquipmentType.Weapon && equip.Prefab != null)
                {
                    GameObject equipGo = Instantiate(equip.Prefab);
                    equipGo.transform.SetParent(this.transform);
                    equipGo.transform.localPosition = Vector3.zero;
                    equipGo.SendMessage("SetCharacter", this.character, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	private void setLayerOrder()
	{

		foreach(EquipmentType type in CharacterUtils.GetCharacterLayerOrder())
		{
			if(this.animators.ContainsKey(type))
			{
				// Moving each one to the front in turn reverses the list, so the last type in
				// GetCharacterLayerOrder ends up as the first child.
				this.animators[type].gameObject.transform.SetAsFirstSibling();
			}
		}
	}

	public void SetCharacter(Character details)
	{
		this.character = details;

        // Turrets start on Environment Below until a TurretActivatedEvent returns them to
        // Characters.
        if(details.CompareTag("Turret"))
        {
            sortingGroup.sortingLayerName = "Environment Below";
        }

		// Must come before setLayerOrder, which only reorders animators that already exist.
		this.setUpLayers();
		this.setLayerOrder();

        if(blobShadow)
        {
            // This class gets a fixed shadow scale of (2,2,0); every other class reuses the sprite
            // scale.
            if(details.Class == Character.ClassType.AnnihilatorMech)
            {
                blobShadow.localScale = new Vector3(2, 2, 0);
            } else
            {
                blobShadow.localScale = character.SpriteScale;
            }
        }

    }

	public void SetAnimationSpeed(float speed)
	{
		foreach(Animator animator in this.animators.Values)
		{
			animator.speed = speed;
		}
	}

	public void SetBool(string name, bool value)
	{
		foreach(Animator animator in this.animators.Values)
		{
			animator.SetBool(name, value);
		}
	}

	public void SetFloat(string name, float value)
	{
		foreach(Animator animator in this.animators.Values)
		{
			animator.SetFloat(name, value);
		}
	}

	public void SetInteger(string name, int value)
	{
		foreach(Animator animator in this.animators.Values)
		{
			animator.SetInteger(name, value);
		}
	}

	public bool GetBool(string name)
	{
		if(this.animators.Count == 0)
			return false;
		
		// Reads whichever animator the dictionary lists first, which works because the setters
		// write the same value to all of them; with no animators it returns false.
		return this.animators.Values.FirstOrDefault().GetBool(name);
	}

	public float GetFloat(string name)
	{
		if(this.animators.Count == 0)
			return 0;
		
		return this.animators.Values.FirstOrDefault().GetFloat(name);
	}

	public int GetInteger(string name)
	{
		if(this.animators.Count == 0)
			return 0;
		
		return this.animators.Values.FirstOrDefault().GetInteger(name);
	}

}
