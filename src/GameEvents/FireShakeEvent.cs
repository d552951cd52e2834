/*
 * Event carrying a float FireDuration and the IWeapon in Weapon.
 */
namespace GameEvents
{
    public class FireShakeEvent : GameEvent
    {
        public float FireDuration;
        public IWeapon Weapon;
    }
}
