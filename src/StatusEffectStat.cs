/*
 * Pairs a status effect with an attack chance and a defend chance.
 */
using FullSerializer;

[System.Serializable]
public class StatusEffectStat
{
    public CharacterStatus.Effect Effect;
    public int AttackChance;
    public int DefendChance;
}
