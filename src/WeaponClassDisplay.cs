/*
 * Shows a weapon class's small icon and hides the image when the class or its icon is null; other
 * display items are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponClassDisplay : MonoBehaviour
{
	[SerializeField] Image iconSmall;

	public void SetWeaponClass(WeaponClass c)
	{
		if (iconSmall)
		{
			iconSmall.gameObject.SetActive(c != null && c.IconSmall != null);

			if (c != null)
			{
				// If the class has no icon, the sprite is set to null and the image stays hidden.
				iconSmall.sprite = c.IconSmall;
			}
		}
	}

	public void SetDisplayItem(IDisplay item)
	{
		if (item is WeaponClass)
		{
			SetWeaponClass(item as WeaponClass);
		}
	}
}
