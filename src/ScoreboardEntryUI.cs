/*
 * Shows one scoreboard row: the part of an email before '@' and a grouped score.
 */
using System;
using TMPro;
using UnityEngine;

public class ScoreboardEntryUI : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI emailDisplay;
	[SerializeField] private TextMeshProUGUI scoreDisplay;

	public void SetData(string email, int score)
	{
		emailDisplay.text = getFilteredEmail(email);
		// "n0" adds group separators and no decimals, so 1234567 shows as "1,234,567" under an
		// en-US culture.
		scoreDisplay.text = score.ToString("n0");
	}

	/// <summary>
	/// "player@host" becomes "player". A string without '@' is returned unchanged.
	/// </summary>
	private string getFilteredEmail(string email)
	{
		int i = email.IndexOf('@');

		if (i < 0)
		{
			return email;
		}

		return email.Substring(0, i);
	}
}
