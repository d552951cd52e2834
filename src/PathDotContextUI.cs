/*
 * Shows the cover icon and cover penalty for a path dot, and shows or hides itself by toggling its
 * own GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PathDotContextUI : MonoBehaviour, IContextUI
{
	[SerializeField]
	private Image coverIcon;
	[SerializeField]
	private GameObject coverModifier;
	
	private TextMeshProUGUI coverModifierValue;
	
	void Awake()
	{
		if (coverModifier)
		{
			// The modifier text is found only here, so SetCover needs coverModifier assigned
			// before Awake.
			coverModifierValue = coverModifier.GetComponentInChildren<TextMeshProUGUI>();	
		}
	}

	public void SetCover(Cover cover)
	{
		Show();
		
		coverIcon.enabled = cover.Icon != null;
		if (cover.Icon != null)
		{
			coverIcon.sprite = cover.IconLarge;
			coverIcon.color = cover.Color.GetColorTransparent();
		}

		// Only negative modifiers are shown, as a percentage such as "-25%"; zero or positive
		// values hide the modifier object.
		if (cover.Modifier < 0)
		{
			coverModifier.SetActive(true);
			coverModifierValue.text = $"{cover.Modifier}%";	
		}
		else
		{
			coverModifier.SetActive(false);
		}
	}

	public void SetEntity(IEntity entity)
	{
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void Select(IEntity entity)
	{
	}
	
	public void Select(Vector3 location)
	{
		Show();
	}
}
