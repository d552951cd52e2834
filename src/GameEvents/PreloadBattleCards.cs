/*
 * Fieldless event; its type alone is the whole signal.
 */
namespace GameEvents
{
    public class PreloadBattleCards : GameEvent
    {
    }
}
