/*
 * Starts a scene for a test with its own data directory under the system temp folder, and lets
 * tests read scene objects, stroke meshes and recorded engine exceptions. These helpers read
 * static state such as Session.Find and EngineHost.exceptions, and the assembly attribute below
 * runs tests one at a time.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene through the example's builder, with fresh device storage.</summary>
static class Play
{
    public static Session Start(string scene, params string[] options)
    {
        // The GUID in "N" format is 32 hex digits with no hyphens, so each start gets a new, empty
        // data folder and no saved file carries over from another test.
        string data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        // The "--data" pair goes before the caller's options, which are appended after it.
        return Session.Start(scene, new[] { "--data", data }.Concat(options).ToArray());
    }

    public static GameObject Find(string name) => Session.Find(name);

    public static T Get<T>(string name) => Session.Find(name).GetComponent<T>();

    /// <summary>Paint strokes under a strokes parent, oldest first.</summary>
    public static paintStroke[] Strokes(string parent = "MyStrokes") =>
        Find(parent).GetComponentsInChildren<paintStroke>();

    /// <summary>
    /// A stroke that has not been painted yet reports 0 here, and the tests use that to tell empty
    /// strokes from painted ones.
    /// </summary>
    public static int Vertices(paintStroke stroke) => stroke.GetComponent<MeshFilter>().mesh.vertexCount;

    /// <summary>
    /// Fails the test if the host recorded any exception during the session so far.
    /// </summary>
    public static void NoExceptions() => Assert.Empty(EngineHost.exceptions);
}
