/*
 * Stats granted to one class at one level; CharacterAssembly selects it by exact class and level.
 */
#region using

using UnityEngine;

#endregion

public class CharacterLevelUpsAsset : ScriptableObject {
    public int Level;
    public Character.ClassType Class;

    public CharacterStats Stats;
}
