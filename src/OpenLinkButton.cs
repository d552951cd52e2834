/*
 * Button whose icon and target come from an IconLink asset; a click opens that asset's link.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenLinkButton : ButtonUI {
    [SerializeField]
    private IconLink iconLink;

    public IconLink IconLink {
        get {
            return iconLink;
        }
        // Fetches the Image on first use and swaps its sprite to the link's icon when both exist.
        set {
            iconLink = value;
            if(icon == null) {
                icon = GetComponent<Image>();
            }
            if(iconLink != null && icon) {
                icon.sprite = iconLink.Icon;
            }
        }
    }

    private Image icon;

    private void Start() {
        if(iconLink != null) {
            // Passes the serialized link through the setter so its icon is shown at start.
            IconLink = iconLink;
        }
    }

    protected override void onClick() {
        Application.OpenURL(IconLink.Link);
    }
}
