/// <summary>
/// Chip functions Stealth and Map, with None as the zero value.
/// </summary>
public enum ChipFunctionality
{
	None,
    Stealth,
    Map
}
