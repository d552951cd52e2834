/*
 * Fieldless event; only its type carries meaning to listeners.
 */
namespace GameEvents
{
    public class StartBattleEvent : GameEvent
    {
    }
}
