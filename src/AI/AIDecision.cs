/*
 * Lists the decisions an AI can make; IUsable items expose one through their AIDecision property.
 */
namespace AI
{
    public enum AIDecision
    {
        None,
        EmptyClip,
        Sentry,
        RunAndGun,
        FlipTheField,
        BoostAim,
        Distraction,
        Grenade,
        WarCry,
        Heal,
        Cutter,
    }
}
