//*************************************************************************
///// <summary>
///// Interface that refers to an object that can be purchased with credits
///// </summary>
//*************************************************************************
public interface IPurchaseable
{
    /// <summary>
    /// The cost to acquire this object
    /// </summary>
    int Cost { get; }

    /// <summary>
    /// The quantity to acquire
    /// </summary>
    int Quantity { get; }

    //*********************************************************************
    ///// <summary>
    ///// Returns whether this item can be bought with the amount of credits
    ///// </summary>
    //*********************************************************************
    bool CanBuy(int credits, int teamSize, int maxTeamSize);
}
