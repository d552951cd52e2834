/*
 * Scores one candidate tile for a character's turn. Each Init overload fills in the target, hit
 * chance, safety chance and tile validity, mostly through AIUtil, and Utility asks
 * AIUtil.GetUtility to rate the result. The Move path and PathDistance start empty; the
 * ComputePathDistance and ComputeMove coroutines fill them in, re-sending their request every two
 * seconds until the callback fires. ComputeLookahead picks, for each listed character, its
 * best-utility reply to this tile, stores it in Lookahead and can lower ChanceOfSafety. CompareTo
 * orders options by descending utility, so a sorted list puts the best option first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System. Linq;
using UnityEngine;

using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace AI
{
    /// <summary>
    /// Implements only the non-generic IComparable; the typed CompareTo overload is what it calls
    /// for WalkOption arguments.
    /// </summary>
    public class WalkOption : IMoveOption, System.IComparable
    {
        public Move Move { get; private set; }
        public IEntity Target { get; private set; }
        public Character Character { get; private set; }
        /// <summary>
        /// Maps each other character to its predicted reply WalkOption; null until ComputeLookahead
        /// runs, and Init(orig) shares the same dictionary instance rather than copying it.
        /// </summary>
        public Dictionary<IEntity, WalkOption> Lookahead { get; set; }

        public Vector3 TilePos { get; private set; }
        public Vector3 TargetPos { get; private set; }

        public bool IsInRange { get; private set; }
        public bool EndsTurn { get; private set; }

        public int ChanceOfHit { get; private set; }
        public int ChanceOfSafety { get; private set; }
        public int PathDistance { get; private set; }
        public bool IsValidTile { get; private set; }

        #region Batching for Lookahead
        /// <summary>
        /// Measures work done since ComputeLookahead last yielded; once it passes maxBatchMs the
        /// coroutine waits a frame and restarts it.
        /// </summary>
        private Stopwatch batchTimer;
        private const double maxBatchMs = 200.0d;
        #endregion

        /// <summary>
        /// HitChance from the last Init; stays null when no target was found or the target is
        /// friendly.
        /// </summary>
        private HitChance hit;
        private float? _utility;

        public static WalkOption New(Character character, Vector3 tilePos, WalkOption targetSim, bool endsTurn)
        {
            WalkOption move = new WalkOption();
            move.Init(character, tilePos, targetSim, endsTurn);
            return move;
        }

        public static WalkOption New(Character character, Vector3 tilePos, bool endsTurn)
        {
            WalkOption w = new WalkOption();
            w.Init(character, tilePos, endsTurn);
            return w;
        }

        public static WalkOption New(Character character, Vector3 tilePos, bool endsTurn, IEntity target)
        {
            WalkOption w = new WalkOption();
            w.Init(character, tilePos, endsTurn, target);
            return w;
        }

        /// <summary>
        /// Builds an option for the character's current position that does not end the turn.
        /// IsValidTile is forced to true whatever AIUtil.IsOccupied reports for that position.
        /// </summary>
        public static WalkOption StayPut(Character character, IEntity target)
        {
            WalkOption w = new WalkOption();
            w.Init(character, character.Position, false, target);
            w.IsValidTile = true;
            return w;
        }

        public static WalkOption New(WalkOption orig)
        {
            WalkOption w = new WalkOption();
            w.Init(orig);
            return w;
        }

        /// <summary>
        /// Copies every field, but Lookahead, Move and hit keep referring to the same objects as
        /// orig.
        /// </summary>
        public void Init(WalkOption orig)
        {
            _utility = null;
            Character = orig.Character;
            Target = orig.Target;
            TargetPos = orig.TargetPos;
            TilePos = orig.TilePos;
            EndsTurn = orig.EndsTurn;
            Move = orig.Move;
            Lookahead = orig.Lookahead;
            PathDistance = orig.PathDistance;
            IsValidTile = orig.IsValidTile;
            IsInRange = orig.IsInRange;
            ChanceOfHit = orig.ChanceOfHit;
            ChanceOfSafety = orig.ChanceOfSafety;
            this.hit = orig.hit;
        }

        // With target.
        public void Init(Character character, Vector3 tilePos, WalkOption targetSim, bool endsTurn)
        {
            Character = character;
            Target = targetSim.Character;
            TargetPos = targetSim.TilePos;
            TilePos = tilePos;
            EndsTurn = endsTurn;
            Move = null; // paths are a big memory hog and only required for the final destination
            Lookahead = null;
            PathDistance = 0;
            IsValidTile = !AIUtil.IsOccupied(tilePos);

            hit = AIUtil.GetCachedHitChance(character, tilePos, Target, TargetPos);
            IsInRange = !hit.OutOfRange;
            ChanceOfHit = hit.ChanceToHit;

            ChanceOfSafety = AIUtil.GetSafetyChance(tilePos, character, new Dictionary<IEntity, WalkOption>() { { Target, targetSim } });
        }

        // assumes stay put. 
        public void Init(Character character, Vector3 tilePos, bool endsTurn)
        {
            Character = character;
            Target = null;
            TargetPos = Vector3.zero;
            TilePos = tilePos;
            EndsTurn = endsTurn;
            Move = null; // paths are a big memory hog
            Lookahead = null;
            PathDistance = 0;
            IsInRange = false;
            ChanceOfHit = 0;
            ChanceOfSafety = 0;
            IsValidTile = !AIUtil.IsOccupied(tilePos);

            hit = AIUtil.FindBestTarget(character, tilePos);
            if (hit != null)
            {
                Target = hit.Defender;
                TargetPos = hit.DefendLocation;
                IsInRange = (hit != null) ? !hit.OutOfRange : false;
                ChanceOfHit = (hit != null) ? hit.ChanceToHit : 0;
                ChanceOfSafety = AIUtil.GetSafetyChance(tilePos, character, null);
            }

        }

        /// <summary>
        /// Safety is always computed. A hit chance is only computed for a Character target on
        /// another team; otherwise Target and TargetPos stay as given, with IsInRange false and
        /// ChanceOfHit 0. When a hit exists, Target and TargetPos are replaced by its Defender and
        /// DefendLocation.
        /// </summary>
        public void Init(Character character, Vector3 tilePos, bool endsTurn, IEntity target)
        {
            Character = character;
            Target = target;
            TargetPos = target != null ? target.Position : Vector3.zero;
            TilePos = tilePos;
            EndsTurn = endsTurn;
            Move = null; // memory hog, only required for final point
            Lookahead = null;

            PathDistance = 0;

            IsInRange = false;
            ChanceOfHit = 0;
            ChanceOfSafety = AIUtil.GetSafetyChance(tilePos, character, null);
            hit = null;
            IsValidTile = !AIUtil.IsOccupied(tilePos);

            if (target != null && target is Character && !(target as Character).IsSameTeam(character))
            {
                hit = AIUtil.GetCachedHitChance(character, tilePos, target, target.Position);
            }

            if (hit != null)
            {
                Target = hit.Defender;
                TargetPos = hit.DefendLocation;
                IsInRange = (hit != null) ? !hit.OutOfRange : false;
                ChanceOfHit = (hit != null) ? hit.ChanceToHit : 0;
            }
        }

        /// <summary>
        /// The first request goes out at once because stopTIme starts at the current time. If the
        /// callback has not set isDone within 2 seconds, the request is sent again. Example: sent
        /// at t=0 and no answer by t=2, so counter becomes 2 and an error is logged.
        /// </summary>
        public IEnumerator ComputePathDistance()
        {
            var stopTIme = Time.time;
            var counter = 0;
            var isDone = false;
            while (!isDone)
            {
                if (Time.time >= stopTIme)
                {
                    AIUtil.GetPathDistance(TilePos, TargetPos, (int len) =>
                    {
                        PathDistance = len;
                        isDone = true;
                    });

                    // flag that it timed out... bad
                    counter++;
                    stopTIme = Time.time + 2.0f;
                    if (counter > 1) Debug.LogError("Path never returned so trying again " + counter);
                }
                // Waiting for the end of frame makes the loop check isDone once per frame instead
                // of spinning.
                yield return new WaitForEndOfFrame();
            }
        }
        /// <summary>
        /// Requests a path from the character's current position to TilePos. On a path error Move
        /// is left unchanged, but isReady is still set, so the coroutine ends either way.
        /// </summary>
        public IEnumerator ComputeMove()
        {
            var stopTIme = Time.time;
            var counter = 0;
            var isReady = false;
            while (!isReady)
            {
                if (Time.time >= stopTIme)
                {
                    AstarPath.StartPath(Pathfinding.ABPath.Construct(Character.Position, TilePos, (p) =>
                    {
                        if (p.error)
                        {
                            Debug.LogWarning("there was a problem with the path");
                        }
                        else
                        {
                            Move = new Move()
                            {
                                Mover = Character,
                                Type = MoveType.Walk,
                                Path = p,
                                Target = TilePos
                            };
                        }
                        isReady = true;
                    }));

                    counter++;
                    stopTIme = Time.time + 2.0f;
                    // flag that it timed out... bad
                    if (counter > 1) Debug.LogError("Path never returned so trying again " + counter);
                }
                yield return new WaitForEndOfFrame();
            }
        }


        // Looking ahead to computer move of all charactrs
        public IEnumerator ComputeLookahead(Dictionary<IEntity, List<WalkOption>> allCharReachable)
        {
            Lookahead = new Dictionary<IEntity, WalkOption>();

            batchTimer = Stopwatch.StartNew();

            foreach (var kvp in allCharReachable)
            {
                var playerChar = kvp.Key as Character;
                var reachable = kvp.Value;

                // The key gets a null placeholder until the best reply is stored below, so
                // anything reading Lookahead while this coroutine is paused can see null values.
                Lookahead.Add(playerChar, null); // add it because we're gonna get it once we're done calculating

                // compute the BASELINE - where the character will stay put
                var stayPutOption = New(playerChar, playerChar.Position, this, false);
                var baseUtil = AIUtil.GetUtility(stayPutOption); // extending the lookahead concept, what if this followup move thinks about what will happen after it's own default response??

                // compute the BEST
                WalkOption bestMove = null;
                var bestUtility = baseUtil;
                foreach (var simMove in reachable)
                {
                    // Tiles that match this option's own tile are skipped, so no simulated reply
                    // lands on the square this character moves to.
                    if (!Utils.Approximately(simMove.TilePos, this.TilePos))
                    {
                        // what would the player do
                        simMove.Init(playerChar, simMove.TilePos, this, false); // start backwards so the player's position is preserved

                        float newUtility = AIUtil.GetUtility(simMove);
                        // Strictly greater wins, so ties keep the earlier choice. Example:
                        // baseline 5 with replies scoring 5 and 7 picks 7; if every reply scores 5
                        // or less, the stay-put option is stored.
                        if (newUtility > bestUtility)
                        {
                            bestMove = simMove;
                            bestUtility = newUtility;
                        }

                        // Yields after 200 ms of scoring to spread the work over frames.
                        if (batchTimer.Elapsed.TotalMilliseconds > maxBatchMs)
                        {
                            yield return new WaitForEndOfFrame();
                            // Restart batch timer
                            batchTimer = Stopwatch.StartNew();
                        }
                    }
                }

                // commit move to Lookup

                if (bestMove == null)
                {
                    Lookahead[playerChar] = stayPutOption; // the baseline if it's better than any calculated move..could be right or wrong
                }
                else
                {
                    // Stores a copy because the simMove objects are re-initialised in place on
                    // later lookahead passes over the same list.
                    Lookahead[playerChar] = New(bestMove);
                }
                bestMove = null; // memory managing!
            }

            // technically overkill - becausenow we alreayd account for player safety in the first pass
            ChanceOfSafety = Mathf.RoundToInt(Mathf.Min(ChanceOfSafety, AIUtil.GetSafetyChance(TilePos, Character, Lookahead)));

            yield break;
        }

        /// <summary>
        /// Recomputed on every read with no caching, so sorting calls GetUtility many times.
        /// </summary>
        public float Utility { get { return AIUtil.GetUtility(this); } }

        /// <summary>
        /// Sorts by higher utility first.
        /// </summary>
        public int CompareTo(WalkOption other)
        {
            // Example: this option scores 8 and other scores 3, so 3.CompareTo(8) is negative and
            // this sorts before other.
            return other.Utility.CompareTo(this.Utility);
        }

        public int CompareTo(object obj)
        {
            if (obj is WalkOption)
            {
                return this.CompareTo((WalkOption)obj);
            }
            else
            {
                // Anything that is not a WalkOption compares as greater, so this option sorts
                // ahead of it.
                return -1;
            }
        }
    }
}
