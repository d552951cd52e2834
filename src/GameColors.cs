/*
 * Shared colour palette for the UI and battlefield overlays. The properties check
 * Settings.ColorBlind on every read, so toggling that setting takes effect on the next read
 * without rebuilding anything. The public fields are values made once, when the class is first
 * used. Colours come from Utils.GetHexColor strings, from Unity Color components in the 0 to 1
 * range, or from Utils.GetColorTransparent applied to another colour. Static fields initialise in
 * textual order, so a field built from another field must stay below it.
 */
using UnityEngine;

public static class GameColors
{
	#region Cover Colors

	/// <summary>
	/// Regular and colour-blind variants are kept in pairs and selected by the weapon, visible and
	/// audible range properties below.
	/// </summary>
	private static Color weaponRangeOuterRegular = Utils.GetHexColor("FF3232");
	private static Color weaponRangeInnerRegular = Utils.GetHexColor("FFA000");
	private static Color visibleRangeRegular = Utils.GetHexColor("00FF02");
	private static Color audibleRangeRegular = Utils.GetHexColor("FFD966");

	private static Color weaponRangeOuterColorBlind = Utils.GetHexColor("87F3FF");
	private static Color weaponRangeInnerColorBlind = Utils.GetHexColor("87F3FF");
	private static Color visibleRangeColorBlind = Utils.GetHexColor("00AC01");
	private static Color audibleRangeColorBlind = Utils.GetHexColor("FFD966");

	/// <summary>
	/// These getters mix cached fields with Utils.GetHexColor calls that parse their string again
	/// on every read. Because they are properties, they may name fields declared further down
	/// without seeing an unset value.
	/// </summary>
	public static Color CoverUtilNone { get { return Settings.ColorBlind ? Gray : BlueBright; } }
	public static Color CoverUtilFull { get { return Settings.ColorBlind ? Utils.GetHexColor("87F3FF") : GreenBright; } }
	public static Color CoverUtilHalf { get { return Orange; } }
	public static Color CoverUtilFlanked { get { return Settings.ColorBlind ? Utils.GetHexColor("FFFF3C") : ScreenRed; } }
	public static Color HealthDotFull { get { return Settings.ColorBlind ? Utils.GetHexColor("ff8009") : GreenBright; } }
	public static Color HealthDotEmpty { get { return Settings.ColorBlind ? Color.white : Gray2; } }
	public static Color HealthDotDamage { get { return Settings.ColorBlind ? Utils.GetHexColor("FFFF3C") : Red; } }

	/// <summary>
	/// Color is a struct, so every read hands the caller a copy of the chosen variant.
	/// </summary>
	public static Color WeaponRangeOuter { get { return Settings.ColorBlind ? weaponRangeOuterColorBlind : weaponRangeOuterRegular; } }
	public static Color WeaponRangeInner { get { return Settings.ColorBlind ? weaponRangeInnerColorBlind : weaponRangeInnerRegular; } }
	public static Color VisibleRange { get { return Settings.ColorBlind ? visibleRangeColorBlind : visibleRangeRegular; } }
	public static Color AudibleRange { get { return Settings.ColorBlind ? audibleRangeColorBlind : audibleRangeRegular; } }

	/// <summary>
	/// Both overlay arrays hold five entries. Keep their lengths equal, because OverlayMoves swaps
	/// one for the other depending on the setting.
	/// </summary>
	private static Color[] overlayMovesRegular = new Color[]{
		Utils.GetHexColor("FFFFFF00"),
		Utils.GetHexColor("00AC0150"),
		Utils.GetHexColor("FFA00050"),
		Utils.GetHexColor("FF2F2F50"),
		Utils.GetHexColor("FFFFFF00")
	};

	private static Color[] overlayMovesColorBlind = new Color[]{
		Utils.GetHexColor("FFFFFF00"),
		Utils.GetHexColor("87F3FF52"),
		Utils.GetHexColor("FFFF3C54"),
		Utils.GetHexColor("00AC0150"),
		Utils.GetHexColor("FFFFFF00")
	};

	/// <summary>
	/// Returns the array itself, not a copy, so writing an element changes it for every caller and
	/// for later reads.
	/// </summary>
	public static Color[] OverlayMoves { get { return Settings.ColorBlind ? overlayMovesColorBlind : overlayMovesRegular; } }

	#endregion

	public static Color DefaultColor = Utils.GetHexColor("B6D7A8");

	#region New Colors

	//player cards
	public static Color playerCardBGColor = Utils.GetHexColor("2A4E61");

	public static Color enemyCardBGColor = Utils.GetHexColor("653333");

	//colors
	public static Color allyColor = new Color(0.5f, 0.75f, 1f, 1f);
	/// <summary>
	/// Uses the same components as allyColor with alpha lowered to 0.7; enemyBGColor below does the
	/// same for enemyColor at 0.5.
	/// </summary>
	public static Color allyBGColor = new Color(0.5f, 0.75f, 1f, 0.7f);

	public static Color enemyColor = new Color(1f, 0f, 0f, 1f);
	public static Color enemyBGColor = new Color(1f, 0f, 0f, 0.5f);

	/// <summary>
	/// deadColor and disabledColor hold identical components, but they are separate fields, so
	/// either can change alone.
	/// </summary>
	public static Color deadColor = new Color(0.6f, 0.6f, 0.6f, 1f);

	public static Color activeColor = new Color(1f, 0.6f, 0f, 0.5f);

	public static Color disabledColor = new Color(0.6f, 0.6f, 0.6f, 1f);
	public static Color disabledBGColor = new Color(0.6f, 0.6f, 0.6f, 0.8f);

	public static Color Blood = new Color(0.75f, 0f, 0f, 1f);

	public static Color GreenBright = Utils.GetHexColor("00FF01");
	public static Color Green = Utils.GetHexColor("00AC01");
	/// <summary>
	/// Built from Green's value at initialisation, so later assignments to Green do not update
	/// these.
	/// </summary>
	public static Color GreenTrans = Utils.GetColorTransparent(Green, 0.7f);
	public static Color GreenLightTrans = Utils.GetColorTransparent(Green, 0.4f);

	public static Color BrightRed = Utils.GetHexColor("FF4949");
	public static Color Red = new Color(0.9f, 0.15f, 0f, 1f);
	public static Color RedTrans = Utils.GetHexColor("7900008D");
	public static Color RedLightTrans = new Color(1f, 0f, 0f, 0.3f);

	public static Color Orange = Utils.GetHexColor("FFA000");
	/// <summary>
	/// Derived from Orange the same way, so Orange must stay declared above them.
	/// </summary>
	public static Color OrangeTrans = Utils.GetColorTransparent(Orange, 0.75f);
	public static Color OrangeLightTrans = Utils.GetColorTransparent(Orange, 0.4f);

	public static Color Gray = new Color(0.2f, 0.2f, 0.2f, 1f);
	public static Color Gray2 = Utils.GetHexColor("A1A1A1");
	/// <summary>
	/// GrayTrans and GrayLightTrans keep Gray's components with alpha 0.75 and 0.5.
	/// </summary>
	public static Color GrayTrans = new Color(0.2f, 0.2f, 0.2f, 0.75f);
	public static Color GrayLightTrans = new Color(0.2f, 0.2f, 0.2f, 0.5f);

	public static Color Yellow = Utils.GetHexColor("FFEE00FF");


	
	public static Color FuelRed = Utils.GetHexColor("C14343");

	public static Color CreditsYellow = Utils.GetHexColor("FFD966");
	public static Color CreditsGreen = Utils.GetHexColor("77BA77");


	public static Color BlueBright = Utils.GetHexColor("87FFFF");
	public static Color BlueBrightTrans = Utils.GetHexColor("87FFFF96");
	/// <summary>
	/// Blue, BlueTrans and BlueLightTrans share components and step alpha from 1 to 0.7 to 0.4.
	/// </summary>
	public static Color Blue = new Color(0.1f, 0.6f, 0.8f, 1f);
	public static Color BlueTrans = new Color(0.1f, 0.6f, 0.8f, 0.7f);
	public static Color BlueLightTrans = new Color(0.1f, 0.6f, 0.8f, 0.4f);

	public static Color BlueLight = Utils.GetHexColor("9FC5F8");

	public static Color NodeComplete = Utils.GetHexColor("FFFFFF95");

	public static Color Transparent = Utils.GetHexColor("00000000");

	public static Color ControllerSelected = Utils.GetHexColor("FFFFFFFF");

	public static Color MoveOne = new Color(0f, 0.75f, 0f, 1f);
	public static Color MoveTwo = new Color(1f, 0.6f, 0f, 1f);
	/// <summary>
	/// All four components are zero, the same as an unset default Color.
	/// </summary>
	public static Color Invisible = new Color(0f, 0f, 0f, 0f);
	
	public static Color ScreenBackground = Utils.GetHexColor("44947E");
	public static Color ScreenContrast = Utils.GetHexColor("B6D7A8");
	public static Color ScreenOverlay = Utils.GetHexColor("343434BC");

	public static Color ScreenBlue = Utils.GetHexColor("8BBCFF");
	public static Color ScreenOrange = Utils.GetHexColor("FFA000");
	public static Color ScreenRed = Utils.GetHexColor("C30000");

	public static Color ButtonAnimDefault = Utils.GetHexColor("016464");
	public static Color ButtonAnimHover = Utils.GetHexColor("FFE4B7");

	public static Color SellingBackgroundColor = Utils.GetHexColor("FF00006A");

	public static Color PlayerCurrent = Utils.GetHexColor("00FF01");
	/// <summary>
	/// This overload takes a hex string directly instead of a Color, as EnemyActivated below does
	/// too.
	/// </summary>
	public static Color PlayerNotCurrent = Utils.GetColorTransparent("87FFFF", 0.65f);

	public static Color EnemyNotActivated = Utils.GetHexColor("B870C1");
	public static Color EnemyActivated = Utils.GetColorTransparent("C30000", 0.75f);
	public static Color EnemyCurrent = Utils.GetHexColor("C30000");

	/// <summary>
	/// These copy BlueBright and Orange at initialisation, which works only because those fields
	/// are declared above. Moved higher, they would read an unset default Color. Reassigning
	/// BlueBright later does not change ButtonDefault.
	/// </summary>
	public static Color ButtonDefault = BlueBright;
	public static Color ButtonHover = Orange;
	public static Color ButtonClick = Orange;

	/// <summary>
	/// Copies BrightRed's value the same way, so it must stay below BrightRed.
	/// </summary>
	public static Color alertColor = BrightRed;

	public static Color xboxAmbientColor = Utils.GetHexColor("adadad");
	#endregion
}
