/*
 * Shows a visual object for each of a character's status effects and hides them all when the fog
 * clips the character. Awake creates an Effects child to hold them. An AddStatusEffectEvent for
 * this character instantiates the effect's prefab once per effect kind, and watchEffect polls
 * every 0.1 s until the effect ends or the character dies, then forgets and destroys the object.
 * For every effect except Bleeding, positionEffect runs alongside and shifts the object while the
 * character is in cover. Start and OnDestroy raise the same fog clipping event, passing this
 * object as the clipped target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterEffects : MonoBehaviour, ICharacter, FogSystem.IFogClipped
{
	private Character character;

	private Transform parent;

	private Dictionary<CharacterStatus.Effect, GameObject> effects;

	void Awake()
	{
		this.effects = new Dictionary<CharacterStatus.Effect, GameObject>();

		GameObject effectsObj = new GameObject("Effects");
		effectsObj.transform.parent = this.transform;
		effectsObj.transform.localPosition = Vector3.zero;

		this.parent = effectsObj.transform;
	}

	void OnEnable()
	{
		GameEvents.Events.instance.AddListener<GameEvents.AddStatusEffectEvent>(onAddStatusEffect);
	}

	void OnDisable()
	{
		GameEvents.Events.instance.RemoveListener<GameEvents.AddStatusEffectEvent>(onAddStatusEffect);
	}

	void Start()
	{
		GameEvents.Events.instance.Raise(new GameEvents.FogToggleClippingEvent() { Clipped = this });
	}

	void OnDestroy()
	{
		GameEvents.Events.instance.Raise(new GameEvents.FogToggleClippingEvent() { Clipped = this });
	}

	void onAddStatusEffect(GameEvents.AddStatusEffectEvent e)
	{
		if(e.Character == this.character)
		{
			this.addEffect(e.StatusEffect);
		}
	}

	public Vector3 Center
	{
		get { return this.transform.position; }
	}
	
	public bool IsClipped
	{
		// The clipped state is read back from whether the Effects child is active.
		get { return !parent.gameObject.activeSelf; }
		set
		{
            // Player-tagged objects never change here. For others, effects show only when the
            // character is alive and not clipped, so SetCharacter must run before the fog sets
            // this.
            if(gameObject.tag != "Player")
                this.parent.gameObject.SetActive(!this.character.Dead && !value);
		}
	}

	public void SetCharacter(Character details)
	{
		this.character = details;
    }


	private void addEffect(CharacterStatus  statusEffect)
	{
		// At most one object per effect kind: a repeat event for an active effect is ignored, and
		// so is an asset with no prefab.
		if(!this.effects.ContainsKey(statusEffect.StatusEffect) && statusEffect.Asset.Prefab != null)
		{
			Debug.Log("add status " + statusEffect.StatusEffect.ToString());
			GameObject effectObj = GameObject.Instantiate(statusEffect.Asset.Prefab);
			effectObj.transform.SetParent(this.parent);
			// Keeps the prefab's own local offset, now relative to the Effects child.
			effectObj.transform.localPosition = statusEffect.Asset.Prefab.transform.localPosition;
			effectObj.SendMessage("SetCharacter", this.character, SendMessageOptions.DontRequireReceiver);
            
			this.effects.Add(statusEffect.StatusEffect, effectObj);
			StartCoroutine(this.watchEffect(statusEffect.StatusEffect, effectObj));
		}
	}

	private IEnumerator watchEffect(CharacterStatus.Effect effect, GameObject effectObj)
	{
		Coroutine positioning = null;
		if (effect != CharacterStatus.Effect.Bleeding)
		{
			positioning = StartCoroutine("positionEffect", effectObj);
		}
		while(this.character.HasStatusEffect(effect) && !this.character.Dead)
		{
			yield return new WaitForSeconds(0.1f);
		}
		if (effect != CharacterStatus.Effect.Bleeding)
		{
			// Only this effect's positionEffect stops; those of other effects still active go on.
			StopCoroutine(positioning);
		}
		// Removing the key lets a later event for the same effect create a fresh object.
		if (this.effects.ContainsKey(effect))
		{
			this.effects.Remove(effect);
		}
		GameObject.Destroy(effectObj);
	}

	private IEnumerator positionEffect(GameObject effectObj)
	{
		Vector3 originPosition = effectObj.transform.localPosition;

		while(true)
		{
			// Waits one frame and then adjusts every frame; the loop ends only when the coroutine
			// is stopped.
			yield return null;

			// Overwatch in cover is tested before plain cover, and a stunned character gets
			// neither cover shift.
			if(this.character.InCover && this.character.Overwatch && !this.character.HasStatusEffect(CharacterStatus.Effect.Stunned))
			{
				effectObj.transform.localPosition = originPosition + this.getAdjustment(this.character.Facing, Position.CoverOverwatch);
			}
			else if(this.character.InCover && !this.character.HasStatusEffect(CharacterStatus.Effect.Stunned)) 
			{
				effectObj.transform.localPosition = originPosition + this.getAdjustment(this.character.Facing, Position.Cover);
			}
			else if(originPosition != effectObj.transform.position)
			{
				effectObj.transform.localPosition = originPosition;
			}

		}
	}

	private Vector3 getAdjustment(Vector3 facing, Position position = Position.None)
	{
		Vector3 dir = Utils.GetNormalizedDirection(facing);

		// If the facing direction has x = 1, cover gives (0.4, -0.5) and cover overwatch gives
		// (-0.4, -0.5); x = 0 falls through to (0, -0.45).
		if(position == Position.Cover && Mathf.Abs(dir.x) > 0)
		{
			return new Vector3(dir.x * 0.4f, -0.5f);
		}
		else if(position == Position.CoverOverwatch && Mathf.Abs(dir.x) > 0)
		{
			return new Vector3(dir.x * -0.4f, -0.5f);
		}

		return new Vector3(0, -0.45f);
	}

	private enum Position
	{
		None,
		Cover,
		CoverOverwatch
	}
}
