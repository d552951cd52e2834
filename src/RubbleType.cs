/// <summary>
/// Kinds of rubble material, with None as the default value.
/// </summary>
public enum RubbleType
{
    None,

    Coral,

    City,

    Metal,

    Rocks
}
