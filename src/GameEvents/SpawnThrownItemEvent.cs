/*
 * Event pairing a Character with a float Delay in two fields.
 */
namespace GameEvents
{
    public class SpawnThrownItemEvent : GameEvent
    {
        public Character Character;
        public float Delay;
    }
}
