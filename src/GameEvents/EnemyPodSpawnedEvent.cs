/*
 * Event carrying a group of Characters as one List named Pod.
 */
using System.Collections.Generic;

namespace GameEvents
{
    public class EnemyPodSpawnedEvent : GameEvent
    {
        public List<Character> Pod;
    }
}
