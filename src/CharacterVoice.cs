/*
 * Turns game events about one character into speech-bubble barks and voice clips. Each handler
 * checks that the event concerns this character and usually calls both playPhrase overloads. The
 * Bark overload shows text only when the character is visible or outside the arena; if the camera
 * does not frame the character, the text shows only on its own turn and after a one-second delay.
 * The VoicePack overload raises a voice clip event and counts most clips against a per-turn limit
 * that resets when the character's turn starts. Both skip cutscenes and, while following is on,
 * any character except the follow leader.
 */
using UnityEngine;
using System.Collections;
using Rewired;
using System;

public class CharacterVoice : MonoBehaviour, ICharacter
{
    private Character character;
    /// <summary>
    /// Counts the capped voice clips raised since this character's last turn start.
    /// </summary>
    private int vocalizations;
    /// <summary>
    /// Looked up once; if no camera exists, the on-screen shortcut is skipped.
    /// </summary>
    private CameraFollow cam;

    void Awake()
    {
        cam = UnityEngine.Object.FindObjectOfType<CameraFollow>();
    }

    void OnEnable()
    {
        GameEvents.Events.instance.AddListener<GameEvents.StartTurnEvent>(onStartTurn);
        GameEvents.Events.instance.AddListener<GameEvents.EndTurnEvent>(onEndTurn);
        GameEvents.Events.instance.AddListener<GameEvents.ReloadEvent>(onReload);
        GameEvents.Events.instance.AddListener<GameEvents.MoveToEvent>(onMoveTo);
        GameEvents.Events.instance.AddListener<GameEvents.DamageEvent>(onDamage);
        GameEvents.Events.instance.AddListener<GameEvents.DeathEvent>(onDeath);
        GameEvents.Events.instance.AddListener<GameEvents.DisperseEvent>(onDisperse);
        GameEvents.Events.instance.AddListener<GameEvents.EnterOverwatchEvent>(onEnterOverwatch);
        GameEvents.Events.instance.AddListener<GameEvents.EnterDefendEvent>(onEnterDefend);
    }

    void OnDisable()
    {
        GameEvents.Events.instance.RemoveListener<GameEvents.StartTurnEvent>(onStartTurn);
        GameEvents.Events.instance.RemoveListener<GameEvents.EndTurnEvent>(onEndTurn);
        GameEvents.Events.instance.RemoveListener<GameEvents.ReloadEvent>(onReload);
        GameEvents.Events.instance.RemoveListener<GameEvents.MoveToEvent>(onMoveTo);
        GameEvents.Events.instance.RemoveListener<GameEvents.DamageEvent>(onDamage);
        GameEvents.Events.instance.RemoveListener<GameEvents.DeathEvent>(onDeath);
        GameEvents.Events.instance.RemoveListener<GameEvents.DisperseEvent>(onDisperse);
        GameEvents.Events.instance.RemoveListener<GameEvents.EnterOverwatchEvent>(onEnterOverwatch);
        GameEvents.Events.instance.RemoveListener<GameEvents.EnterDefendEvent>(onEnterDefend);
    }

    void playPhrase(Bark.Phrase phrase)
    {
        if(GameManager.IsCutscene)
        {
            return;
        }

        if(character.IsVisible || !GameManager.IsArenaScene)
        {
            if(cam != null)
            {
                // A character inside the camera's visible bounds shows its bark at once.
                if(cam.CameraVisibleBounds.Contains(transform.position))
                {
                    showPhrase(phrase);
                    return;
                }
            }
            if(BattleManager.IsTurn(character))
            {
                // Off-screen barks show only on the character's own turn, one second later; the
                // final true makes the delay ignore Time.timeScale.
                DG.Tweening.DOVirtual.DelayedCall(1f, () =>
                {
                    showPhrase(phrase);
                }, true);
            }
        }
    }

    void showPhrase(Bark.Phrase phrase)
    {
        // These checks run again when the bark is shown, which matters for the delayed call.
        if(character != GameState.FollowLeader && FollowManager.CurrentState == FollowManager.State.On)
            return;
        
        if(GameManager.IsCutscene)
        {
            return;
        }

		switch(phrase)
		{
			case Bark.Phrase.EnemySighted:
			case Bark.Phrase.AmmoLow:
			case Bark.Phrase.HealthLow:
                break;

			default:
				// Range(0,3) returns 0, 1 or 2, so all other phrases show about one time in three;
				// the three listed above always show.
				if(UnityEngine.Random.Range(0,3) != 1)
				{
	            	return;
				}
				break;
        }
        
        Bark.all.ShowBark(phrase, this.character);
    }

	void playPhrase(VoicePack.Phrase phrase)
    {
        if(GameManager.IsCutscene)
        {
            return;
        }

        if(character != GameState.FollowLeader && FollowManager.CurrentState == FollowManager.State.On)
            return;

        switch(phrase)
        {
            case VoicePack.Phrase.Reload:
            case VoicePack.Phrase.EnemySighted:
            case VoicePack.Phrase.FriendlyFire:
            case VoicePack.Phrase.Move:
            case VoicePack.Phrase.SeenLoot:
            case VoicePack.Phrase.VictoryLap:
                // The listed phrases pass this roll one time in three; unlisted ones go straight
                // to the checks below.
                if(UnityEngine.Random.Range(0,3) != 1)
                {
                    return;
                }
                break;
        }

		//these always play; all others only while fewer than two have played this turn
		if(phrase == VoicePack.Phrase.Death || phrase == VoicePack.Phrase.IsHit || phrase == VoicePack.Phrase.AddToTeam || phrase == VoicePack.Phrase.EnemySighted)
		{
			GameEvents.Events.instance.Raise(new GameEvents.PlayVoiceClipEvent(){
				Character = this.character, 
				Phrase = phrase
			});
		}
		else if(this.vocalizations < GameSettings.MaxVocalizationsPerTurn)
		{
			// For example, with a limit of 2, a third Move clip in one turn is dropped even after
			// it passes the random roll.
			this.vocalizations++;
			GameEvents.Events.instance.Raise(new GameEvents.PlayVoiceClipEvent(){
				Character = this.character, 
				Phrase = phrase
			});
		}
	}

    void onStartTurn(GameEvents.StartTurnEvent e)
    {
        // The counter resets only when the character can move, so a character that cannot move
        // keeps its count from the previous turn.
        if(e.Character == this.character && this.character.CanMove)
        {
            this.vocalizations = 0;
            this.playPhrase(Bark.Phrase.StartTurn);
        }
    }

    void onDisperse(GameEvents.DisperseEvent e)
    {
        if(e.Character == this.character && this.character.CanMove)
        {
            this.playPhrase(Bark.Phrase.Move);
        }
    }

    void onEndTurn(GameEvents.EndTurnEvent e)
    {
        if(e.Character == this.character && !character.Dead)
        {
            // Low health takes precedence, so one end of turn raises at most one alert; each alert
            // then stays silent while its flag is set.
            if(character.Health < 3 && !character.IsHealthAlerted)
            {
                this.playPhrase(VoicePack.Phrase.HealthLow);
                this.playPhrase(Bark.Phrase.HealthLow);
                character.IsHealthAlerted = true;
            }
            else if(character.Weapon.AmmoLeft == 0 && !character.IsAmmoAlerted)
            {
                this.playPhrase(VoicePack.Phrase.AmmoLow);
                this.playPhrase(Bark.Phrase.AmmoLow);
                character.IsAmmoAlerted = true;
            }
        }
    }

    void onReload(GameEvents.ReloadEvent e)
    {
        if(e.Character == this.character)
        {
            this.playPhrase(VoicePack.Phrase.Reload);
            this.playPhrase(Bark.Phrase.Reload);
        }
    }

    protected virtual void onMoveTo(GameEvents.MoveToEvent e)
    {
        // Moves on the title scene stay silent.
        if(e.Character == this.character && !GameManager.IsTitleScene)
        {
            this.playPhrase(VoicePack.Phrase.Move);
            this.playPhrase(Bark.Phrase.Move);
        }
    }

    void onDamage(GameEvents.DamageEvent e)
    {
        // Looked up before the target check; it is null when this character was not affected.
        GameEvents.DamageEvent.DamageSummary summary = e.GetDamageSummary(this.character);
        
        if(e.Target is Character && (Character)e.Target == this.character && summary != null)
        {
            // Death is checked first, so a killing blow gives the Death bark rather than IsHit.
            if(character.Dead)
		    {
		        this.playPhrase(Bark.Phrase.Death);
		    }
		    else if (summary.Result == AttackResult.Hit)
            {        
                // The voice clip plays only while the flag is unset, but the bark plays on every
                // hit.
                if (!character.IsDamageAlerted)
                {
                    this.playPhrase(VoicePack.Phrase.IsHit);
                    character.IsDamageAlerted = true;
                }
		        this.playPhrase(Bark.Phrase.IsHit);
            }
            else if (summary.Result == AttackResult.Miss)
            {
                if (!character.IsFiredOnAlerted)
                {
                    this.playPhrase(VoicePack.Phrase.FiredOn);
                    character.IsFiredOnAlerted = true;
                }
		        this.playPhrase(Bark.Phrase.FiredOn);
            }
            else if(summary.Result == AttackResult.Dodge)
            {
                // A dodge plays only a sound effect, with no bark or voice clip.
                SoundManager.PlayClip(SoundGameEffects.Type.Dodge);
            }
        }
        else if(e.Attacker is Character && (Character)e.Attacker == this.character)
        {
            // The attacker's reaction reads the outcome at the end of the frame; a kill outranks a
            // critical, and a critical outranks a plain hit.
            StartCoroutine(this.attackVocalization(e));
        }
    }

    void onDeath(GameEvents.DeathEvent e)
    {
        if(GameManager.IsCutscene)
        {
            return;
        }

        // The death of another character with the same tag produces a dialog message for this
        // character; when the bark text is empty, nothing shows.
        if (e.Character != character && e.Character.CompareTag(character.Tag))
        {
            var message = Bark.all.GetBarkText(Bark.Phrase.Death, character, e.Character);
            if(!string.IsNullOrEmpty(message))
            {
                GameEvents.Events.instance.Raise(new GameEvents.ShowMessageEvent()
                {
                    MessageType = GameEvents.ShowMessageEvent.Type.Dialog,
                    Message = message,
                    ReceivingObj = character.Object
                });
            }   
        }
        else if (e.Character == character)
        {
            // Only the voice clip plays here; onDamage supplies the Death bark.
            this.playPhrase(VoicePack.Phrase.Death);
        }
    }

    void onEnterOverwatch(GameEvents.EnterOverwatchEvent e)
    {
        if(e.Character == character)
        {
            this.playPhrase(VoicePack.Phrase.Overwatch);
            this.playPhrase(Bark.Phrase.Overwatch);
        }
    }

    void onEnterDefend(GameEvents.EnterDefendEvent e)
    {
        if(e.Character == character)
        {
            this.playPhrase(VoicePack.Phrase.Defend);
            this.playPhrase(Bark.Phrase.Defend);
        }
    }

    private IEnumerator attackVocalization(GameEvents.DamageEvent e)
    {
        yield return new WaitForEndOfFrame();
        if (e.IsKill())
        {
            this.playPhrase(VoicePack.Phrase.Kill);
            this.playPhrase(Bark.Phrase.Kill);
        }
		else if (e.IsCritical())
        {
            this.playPhrase(VoicePack.Phrase.CriticalHit);
            this.playPhrase(Bark.Phrase.CriticalHit);
        }
        else if (e.IsHit())
        {
            this.playPhrase(VoicePack.Phrase.HitTarget);
            this.playPhrase(Bark.Phrase.HitTarget);
        }
    }

    public void SetCharacter(Character details)
    {
        this.character = details;
    }
}
