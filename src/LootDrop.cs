/// <summary>
/// Loot dropped in the arena, such as by a fallen enemy, rather than stored in a container.
/// Picking it up raises no alarm.
/// </summary>
public class LootDrop : LootContainer
{
}
