/*
 * Opens a web link supplied by getSetting and hides itself when there is none. The base getSetting
 * returns null, so this class alone always hides; derived types return the link.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class OpenSettingLinkButton : ButtonUI {

    private Image icon;
    private string link;

    private void Start() {
        icon = GetComponent<Image>();
        link = getSetting();
        // Hides unless the link contains "http".
        if(string.IsNullOrEmpty(link) || !link.Contains("http")) {
            gameObject.SetActive(false);
        }
    }

    protected override void onClick() {
        Application.OpenURL(link);
    }

    protected virtual string getSetting() {
        return null;
    }
}
