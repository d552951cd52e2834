using System;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;
using Xunit;

public class PathfindingTests
{
    private readonly HashSet<Vector3> blocked = new HashSet<Vector3>();

    // A 5x5 grid of unit cells from (0,0) to (5,5); cell centres sit on half units.
    private AstarPath makeGrid()
    {
        AstarPath astar = new GameObject("pathfinding").AddComponent<AstarPath>();
        GridGraph graph = astar.astarData.gridGraph;
        graph.center = new Vector3(2.5f, 2.5f, 0f);
        graph.width = 5;
        graph.depth = 5;
        graph.nodeSize = 1;
        graph.walkableTest = position => !blocked.Contains(position);
        graph.UpdateSizeFromWidthDepth();
        return astar;
    }

    private static Path findPath(Vector3 start, Vector3 end)
    {
        Path result = null;
        AstarPath.StartPath(ABPath.Construct(start, end, p => result = p));
        Assert.NotNull(result);
        Assert.False(result.error);
        return result;
    }

    [Fact]
    public void OpenGridPathIsShortestWithDiagonalSteps()
    {
        makeGrid();

        Path path = findPath(new Vector3(0.5f, 0.5f), new Vector3(3.5f, 2.5f));

        Assert.Equal(4, path.vectorPath.Count);
        Assert.Equal(new Vector3(0.5f, 0.5f), path.vectorPath[0]);
        Assert.Equal(new Vector3(3.5f, 2.5f), path.vectorPath[3]);
        Assert.Equal(1 + 2 * Math.Sqrt(2), path.GetTotalLength(), 3);
    }

    [Fact]
    public void PathGoesAroundBlockedCellWithoutCuttingItsCorners()
    {
        Vector3 wall = new Vector3(2.5f, 2.5f);
        blocked.Add(wall);
        makeGrid();

        Path path = findPath(new Vector3(0.5f, 2.5f), new Vector3(4.5f, 2.5f));

        Assert.DoesNotContain(wall, path.vectorPath);
        Assert.Equal(new Vector3(4.5f, 2.5f), path.vectorPath[path.vectorPath.Count - 1]);
        Assert.Equal(2 + 2 * Math.Sqrt(2), path.GetTotalLength(), 3);
        for (int i = 1; i < path.vectorPath.Count; i++)
        {
            Vector3 a = path.vectorPath[i - 1];
            Vector3 b = path.vectorPath[i];
            Assert.False(blocked.Contains(new Vector3(a.x, b.y)) || blocked.Contains(new Vector3(b.x, a.y)), "diagonal step cuts the blocked cell's corner");
        }
    }
}
