/// <summary>
/// Classifies map areas, for example as goal, hostile or start, with None as the default.
/// </summary>
public enum MapAreaType
{
    None,

    Goal,

    Hostile,

    Friendly,

    Uninhabited,

    Hazard,

    Start
}
