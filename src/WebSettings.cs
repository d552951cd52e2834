/// <summary>
/// Defines a fixed set of public string constants, each with a value spelled exactly like its own
/// identifier, so code can use compile-checked names instead of repeating these text keys as
/// literals. Shared prefixes group them, mostly into title and message pairs, plus several URL,
/// version and flag keys.
/// </summary>
public class WebSettings 
{
	/// <summary>
	/// Because these are const, their values are copied into every assembly that uses them at
	/// compile time, so changing a literal means rebuilding those callers too.
	/// </summary>
	public const string bug_report_link = "bug_report_link";
	public const string signup_button_text = "signup_button_text";

	public const string kickstarter_url = "kickstarter_url";
	public const string greenlight_url = "greenlight_url";
	public const string community_url = "community_url";
	/// <summary>
	/// The suffixed variants are separate keys with their own strings and are not built from
	/// community_url at run time.
	/// </summary>
	public const string community_url_gog = "community_url_gog";
	public const string community_url_steam = "community_url_steam";
	public const string discord_url = "discord_url";

    public const string demo_box_title = "demo_box_title";
	public const string demo_box_message = "demo_box_message";

	public const string social_box_title = "social_box_title";
	public const string social_box_message = "social_box_message";

	public const string rating_box_title = "rating_box_title";
	public const string rating_box_message = "rating_box_message";

	public const string greenlight_box_title = "greenlight_box_title";
	public const string greenlight_box_message = "greenlight_box_message";

	public const string ks_box_title = "ks_box_title";
	public const string ks_box_message = "ks_box_message";

    public const string buy_url = "buy_url";
	public const string buy_box_title = "buy_box_title";
    public const string buy_box_message = "buy_box_message";
	public const string buy_button_message = "buy_button_message";

	/// <summary>
	/// Only the key names live here; no version value is stored or parsed in this class.
	/// </summary>
	public const string version_latest = "version_latest";
	public const string version_header = "version_header";
	public const string version_message = "version_message";

	public const string motd_header = "motd_header";
	public const string motd_message = "motd_message";
	public const string motd_enabled = "motd_enabled";

    public const string fow_start_explored = "fow_start_explored";

    public const string convention_box_title = "convention_box_title";
    public const string convention_box_message = "convention_box_message";

}
