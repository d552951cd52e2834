/*
 * Event with a Character, a Character.ClassType and a VoicePack.Phrase.
 */
namespace GameEvents
{
    public class PlayVoiceClipEvent : GameEvent
    {
        public Character Character;
        public Character.ClassType Class;
        public VoicePack.Phrase Phrase;
    }
}
