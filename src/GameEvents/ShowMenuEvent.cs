/*
 * Event pairing a Character with a MainMenu.Screen value to show.
 */
namespace GameEvents
{
    public class ShowMenuEvent : GameEvent
    {
        public Character Character;
        public MainMenu.Screen Screen;
    }
}
