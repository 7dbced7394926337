/*
 * Runs a full paint gesture and checks the ribbon mesh it builds, then starts every scene and runs
 * idle steps to check that each loads and raises no exceptions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void HoldingTheTouchpadWhileTheHandMovesPaintsARibbonThenStartsAFreshStroke()
    {
        var session = Play.Start("prototype");

        // The hand is placed first, the button is held over four steps while the hand moves 0.1 in
        // x each step, and the last step releases. This leaves the painted stroke and a new empty
        // one.
        session.Run("hand:0,1,1", "mouse hand:0,1,1", "mouse hand:0.1,1,1", "mouse hand:0.2,1,1", "mouse hand:0.3,1,1", "hand:0.3,1,1");

        paintStroke[] strokes = Play.Strokes();
        Assert.Equal(2, strokes.Length);
        Mesh ribbon = strokes[0].GetComponent<MeshFilter>().mesh;
        Vector3[] v = ribbon.vertices;
        // The first quad (8 vertices) and two more segments of 4, in arrays grown 40 past the quad.
        Assert.Equal(48, v.Length);
        Assert.Equal(132, ribbon.triangles.Length);
        // Only the first 16 vertices (8 + 2 × 4) are used, and the remaining 32 stay at zero.
        Assert.All(v.Take(16), p => Assert.NotEqual(Vector3.zero, p));
        Assert.All(v.Skip(16), p => Assert.Equal(Vector3.zero, p));
        // Vertex 12 lies 0.3 in x from vertex 0, the hand's full travel; vertices 0 and 2 lie
        // across the ribbon, 0.05 apart.
        Assert.Equal(0.3f, v[12].x - v[0].x, 3);
        Assert.Equal(0.05f, (v[2] - v[0]).magnitude, 3);
        // The texture is stretched over the ribbon, a third to each segment.
        Vector2[] uv = ribbon.uv;
        // The u values at vertices 0, 1, 8 and 12 are 0, 1/3, 2/3 and 1.
        Assert.Equal(new[] { 0, 0.333, 0.667, 1 }, new[] { 0, 1, 8, 12 }.Select(i => System.Math.Round(uv[i].x, 3)));
        Assert.Equal(0, Play.Vertices(strokes[1]));
        Play.NoExceptions();
    }

    [Fact]
    public void EverySceneStartsAndRunsIdleFrames()
    {
        // Each scene starts with app id 42 and runs 60 empty steps, and it must still be the
        // loaded scene at the end.
        foreach (string scene in new[] { "intro", "intro_rift", "prototype", "samsung3DOF", "OculusGo", "rift", "ximmerse", "ximmerse_3dof" })
        {
            var session = Play.Start(scene, "--app-id", "42");
            session.Run(Enumerable.Repeat("", 60).ToArray());
            Assert.Equal(scene, EngineHost.sceneName);
            Play.NoExceptions();
        }
    }
}
