/*
 * Draws a planned move as a line with a marker at its end. SetPath copies the points into the
 * LineRenderer. It colors the line by how many moves the character would have used after taking
 * the path, and passes that count to the end point and origin objects. SetCharacter must be called
 * before SetPath, because the move count reads the stored character.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MovementPath : MonoBehaviour {
    [SerializeField] LineRenderer lr;
    [SerializeField] GameObject pointPrefab;
    [SerializeField] GameObject point;
    [SerializeField] GameObject origin;
    Character character;

    void Awake() {
        if (!lr) {
            lr = GetComponentInChildren<LineRenderer>();
        }
    }

    public void SetPath(List<Vector3> path) {
        // An empty path leaves the line and markers exactly as they were.
        if (path.Count > 0) {
            transform.position = path[0];
            lr.positionCount = path.Count;

            for (var i = 0; i < path.Count; i++) {
                lr.SetPosition(i, path[i]);
            }

            // The step count is points minus one, because the first point is the starting
            // position.
            var pathMoves = Move.StepsToMoves(character, path.Count -1);
            // For example, 3 moves with 1 left gives 2 used; a path costing 1 more makes a total
            // of 3, which picks the color.
            var movesUsed = character.Moves - character.MovesLeft;
            var totalMovesUsed = pathMoves + movesUsed;
            lr.startColor = getLineColor(totalMovesUsed);
            lr.endColor = getLineColor(totalMovesUsed);

            // The end marker is created on the first call and reused after that.
            if (point == null) {
                point = UIUtils.InstantiatePrefab(pointPrefab, transform);
            }

            point.transform.position = path[path.Count - 1];
            point.SendMessage("SetClicked", true, SendMessageOptions.DontRequireReceiver);
            point.SendMessage("SetCharacter", character, SendMessageOptions.DontRequireReceiver);
            point.SendMessage("SetColor", totalMovesUsed);

            if (origin) {
                origin.transform.position = path[0];
                origin.SendMessage("SetColor", totalMovesUsed);
            }

            SoundManager.PlayClip(SoundGameEffects.Type.MovementLine);
        }
    }

    public void SetCharacter(Character character) {
        this.character = character;
    }

    Color getLineColor(int movesUsed) {
        // The total is clamped to the palette range, so any count past the last color reuses that
        // last color.
        return Utils.GetColorTransparent(GameColors.OverlayMoves[Mathf.Clamp(movesUsed, 0, GameColors.OverlayMoves.Length - 1)], 1);
    }
}
