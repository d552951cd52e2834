using System.Linq;

namespace GameEvents
{
    public class AddStatusEffectEvent : GameEvent
    {
        public Character Character;
        public CharacterStatus.Effect Effect;

        /// <summary>
        /// Raisers set only Effect; this is the character's current status of that effect, null
        /// until it has been applied to the character.
        /// </summary>
        public CharacterStatus StatusEffect => Character?.CurrenStatusEffects?.OfType<CharacterStatus>().FirstOrDefault(s => s.StatusEffect == Effect);
    }
}
