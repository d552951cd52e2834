using System.Collections.Generic;
using System.Linq;
using GameEvents;
using UnityEngine;

/// <summary>
/// Follow mode: outside combat the squad follows its leader. On while follow mode is enabled in
/// the game state and no battle runs, Paused while enabled during a battle. Kept for the whole
/// run beside the game manager: when the leader is sent somewhere (MoveToLocationEvent) while
/// follow mode is on, each following squad member (Character.IsFollowing) is sent to a spot in a
/// file behind the leader's destination, the trailer last.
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
        for (int i = 0; i < followers.Count; i++)
        {
            Events.instance.Raise(new MoveToLocationEvent
            {
                Character = followers[i],
                Location = e.Location + back * (i + 1),
                Speed = Settings.MovementSpeed
            });
        }
    }
}
