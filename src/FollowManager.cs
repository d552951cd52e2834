using System.Collections.Generic;
using System.Linq;
using GameEvents;
using Pathfinding;
using UnityEngine;

/// <summary>
/// Follow mode: outside combat the squad follows its leader. On while follow mode is enabled in
/// the game state and no battle runs, Paused while enabled during a battle. Kept for the whole
/// run beside the game manager: when the leader is sent somewhere (MoveToLocationEvent) while
/// follow mode is on, each following squad member (Character.IsFollowing) is sent to its own free
/// walkable cell in a file behind the leader's destination, the trailer last.
/// </summary>
public class FollowManager : MonoBehaviour
{
    public enum State
    {
        Off,
        On,
        Paused
    }

    private static FollowManager instance;

    public static bool IsDisabled { get; private set; }

    public static State CurrentState
    {
        get
        {
            if (!GameState.FollowModeEnabled)
            {
                return State.Off;
            }
            return BattleManager.InBattle ? State.Paused : State.On;
        }
    }

    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void OnEnable()
    {
        Events.instance.AddListener<MoveToLocationEvent>(onMoveToLocation);
    }

    private void OnDisable()
    {
        Events.instance.RemoveListener<MoveToLocationEvent>(onMoveToLocation);
    }

    private void onMoveToLocation(MoveToLocationEvent e)
    {
        Character leader = GameState.FollowLeader;
        if (e.Character == null || e.Character != leader || CurrentState != State.On || GameState.Team == null)
        {
            return;
        }

        List<Character> followers = GameState.Team.Where(c => c != leader && !c.Dead && c.IsFollowing)
            .OrderBy(c => c == GameState.FollowTrailer ? 1 : 0).ToList();
        Vector3 back = leader.Position - e.Location;
        back.z = 0f;
        back = back.sqrMagnitude > 0f ? back.normalized : Vector3.down;
        HashSet<Vector3> taken = new HashSet<Vector3> { BoardManager.instance.GetNormalizedNode(e.Location).Position };
        taken.UnionWith(ArenaManager.GetTeam(leader.Tag).Concat(ArenaManager.GetEnemies(leader.Tag))
            .Where(c => c != leader && !c.Dead && !followers.Contains(c)).Select(c => BoardManager.instance.GetNormalizedNode(c.Position).Position));
        float step = 0f;
        for (int i = 0; i < followers.Count; i++)
        {
            Vector3 place = e.Location + back * (i + 1);
            // The next walkable cell along the file behind the leader that no one stands on or is sent to.
            for (float s = step + 0.5f; AstarPath.active != null && s <= step + 10f; s += 0.5f)
            {
                GraphNode node = AstarPath.active.GetNearest(e.Location + back * s).node;
                if (node != null && node.Walkable && taken.Add((Vector3)node.position))
                {
                    place = (Vector3)node.position;
                    step = s;
                    break;
                }
            }
            Events.instance.Raise(new MoveToLocationEvent
            {
                Character = followers[i],
                Location = place,
                Speed = Settings.MovementSpeed
            });
        }
    }
}
