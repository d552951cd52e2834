/*
 * Two enums that grade AI strategy: how risky it is, and what kind it is.
 */
namespace AI
{
    public enum Strategy
    {
        None,
        Safe,
        Medium,
        Aggressive,
    }

    public enum StrategyType
    {
        None,
        Offense,
        Defense,
        Positioning,
    }
}
