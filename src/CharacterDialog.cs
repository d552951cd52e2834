/*
 * Lets the player act on a character or entity once the current player is within
 * GameSettings.InteractionDistance. StartConversation picks the action from the object's tag: a
 * Companion holding a Character raises an event that adds it to the team, and a merchant raises an
 * event that shows the merchant for the current mission.
 */
using UnityEngine;

public class CharacterDialog : MonoBehaviour, IConversation, ICharacter
{
	private IEntity entity;

	public void SetCharacter(Character details)
	{
		this.entity = details;
	}

	public void SetEntity(IEntity entity)
	{
		this.entity = entity;
	}

	public bool CanInteract
	{
		get 
		{
			if(this.entity == null || ArenaManager.CurrentPlayer == null || Vector3.Distance(this.entity.Position, ArenaManager.CurrentPlayer.Position) > GameSettings.InteractionDistance)
				return false;

			return true;
		}
	}

	public void StartConversation(string id = null)
	{
		if(gameObject.CompareTag("Companion") && CanInteract && this.entity as Character != null)
		{
			Character join = (Character)this.entity;
			GameEvents.Events.instance.Raise(new GameEvents.AddCompanionEvent() {
				Character = join
			});
		}
		else if(gameObject.CompareTag("Character/Merchant") && CanInteract)
		{
			GameEvents.Events.instance.Raise(new GameEvents.ShowMerchantEvent(){
				Mission = GameState.CurrentMission
			});
		}
	}
	
	public IEntity Entity
	{
		get { return this.entity; }
		set {}
	}
	
	public Dialog.DialogTree Dialog
	{
		// Throws if neither SetCharacter nor SetEntity has run yet.
		get { return entity.Dialog; }
	}

}
