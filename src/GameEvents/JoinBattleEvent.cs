using System.Collections.Generic;

namespace GameEvents
{
    /// <summary>
    /// Brings one character or a whole pod into the battle.
    /// </summary>
    public class JoinBattleEvent : GameEvent
    {
        public Character Character;
        public List<Character> Pod;

        public bool IsCharacter(Character character)
        {
            return character == Character || (Pod != null && Pod.Contains(character));
        }
    }
}
