/*
 * Holds per-type map area data: name, description, icon and trade price multipliers.
 */
using UnityEngine;
using NodeCanvas.Framework;

public class MapAreaTypeAsset  : ScriptableObject {
    public MapAreaType MapAreaType;
    public bool Assignable;
    public string Name;
    public string Description;
    public float BuyMult;
    public float SellMult;
    public Sprite Icon;
}
