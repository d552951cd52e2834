/*
 * Tracks remaining uses, cooldown and active turns, and Increment advances them by one step.
 * Setters write the maximums, while getters return what remains.
 */
using UnityEngine;

public class UsableManager
{
	private int usesRemaining;
	private int maxUses;

	private int cooldownLeft;
	private int cooldown;

	private int turnsLeft;
	private int turns;

	public int Uses
	{
		get{ return usesRemaining; }
		set{ maxUses = value; }
	}

	public int Cooldown
	{
		get{ return cooldownLeft; }
		set{ cooldown = value; }
	}

	public int TurnsLeft
	{
		get{ return turnsLeft; }
		set{ turns = value; }
	}

	public bool CanUse()
	{
		// Allowed when a cooldown exists and has run out, or when uses are capped and some remain.
		// With both set to 0, use is never allowed.
		return (cooldown > 0 && cooldownLeft == 0) || (maxUses > 0 && usesRemaining > 0);
	}

	public void Use()
	{
		if (turns > 0) {
			turnsLeft = turns;
		}
		// The cooldown counts from the end of the active turns: 2 turns and a cooldown of 3 give
		// 5.
		cooldownLeft = cooldown + turns;

		if (maxUses > 0) {
			usesRemaining--;
		}
	}

	public void Reset()
	{
		turnsLeft = 0;
		cooldownLeft = 0;
		// Remaining uses stay 0 until Reset copies the maximum in.
		usesRemaining = maxUses;
	}

	public void Increment()
	{
		if (cooldownLeft > 0)
			cooldownLeft--;
		
		if (turnsLeft > 0)
			turnsLeft--;
	}
}
