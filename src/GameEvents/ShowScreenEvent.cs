namespace GameEvents
{
    /// <summary>
    /// Asks the screen manager of screen type T to open a screen.
    /// </summary>
    public class ShowScreenEvent<T> : GameEvent
    {
        public T Screen;
        public Character Character;
        public Objective Objective;
    }
}
