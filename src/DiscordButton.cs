/*
 * Opens an invite link read from the web settings, passing a built-in fallback address to that
 * lookup.
 */
using UnityEngine;

public class DiscordButton : ButtonUI {
    protected override void Awake() {
        base.Awake();
    }

    protected override void onClick() {
        Application.OpenURL(GameState.instance.GetSetting(WebSettings.discord_url, "https://discord.gg/invite-code"));
    }
}
