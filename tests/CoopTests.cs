/*
 * Tests the two-player room mode of the "prototype" scene, driving it only through launch options
 * and scripted per-frame input. Each test starts a run with Play.Start, passing a data directory,
 * a user and a room. It then checks the networked cursors, the matches.json listing, the name
 * labels and the materials of the strokes. A first run with a room hosts and lists the room's
 * match, and a later run that finds the match joins it. Launches without a room, or a room run
 * that disconnects, end up in single player. The helpers read static engine state, so each check
 * sees whatever the most recent run left behind.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using Example;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class CoopTests
{
    /// <summary>
    /// Room option in "id:user,user" form: the tests expect a match named "77" and the player names
    /// alice and bob from it.
    /// </summary>
    const string Room = "77:alice,bob";

    /// <summary>
    /// Launches the prototype scene with the shared room, then plays one frame per input line,
    /// where an empty string is a frame with no input. The session is returned so a test can keep
    /// feeding it frames.
    /// </summary>
    static Session Run(string data, string user, params string[] lines)
    {
        var s = Play.Start("prototype", "--data", data, "--user", user, "--room", Room);
        s.Run(lines);
        return s;
    }

    /// <summary>
    /// A GUID formatted with "N" gives each call a fresh path, so runs that must not see each
    /// other's matches.json stay apart. The directory is only built by callers that need it, such
    /// as Png.
    /// </summary>
    static string NewDir() => Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    /// <summary>Spawned network players, the local one first.</summary>
    static cursorNetworkStuff[] Players() => EngineHost.sceneObjects.Select(g => g.GetComponent<cursorNetworkStuff>())
        .Where(c => c != null).OrderBy(c => !c.isLocalPlayer).ToArray();

    /// <summary>
    /// Reads the listing from the current Application.persistentDataPath, which moves with the data
    /// directory of the latest run; the retry test copies a file between two such paths.
    /// </summary>
    static JsonElement[] Matches() => JsonDocument.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "matches.json")))
        .RootElement.EnumerateArray().ToArray();

    /// <summary>
    /// Single throws when the named match is missing or listed twice, so this also asserts that
    /// each room appears once.
    /// </summary>
    static int MatchPlayers(string match) => Matches().Single(m => m.GetProperty("name").GetString() == match).GetProperty("players").GetInt32();

    /// <summary>
    /// Only the first TextMesh under MultiplayerManager is read; the tests expect "JOINING ROOM"
    /// while waiting and an empty string once joined.
    /// </summary>
    static string InfoText() => Play.Find("MultiplayerManager").GetComponentInChildren<TextMesh>().text;

    static string Label(Component player) => player.GetComponent<playerNameLabel>().playerNameGO.GetComponent<TextMesh>().text;

    /// <summary>
    /// Single player means the global flag is set, a local Cursor(Clone) exists, and no object
    /// carries a cursorNetworkStuff component.
    /// </summary>
    static void AssertSinglePlayer()
    {
        Assert.True(GlobalVariables.globalVars.isSinglePlayer);
        Assert.NotNull(Play.Find("Cursor(Clone)"));
        Assert.Empty(Players());
    }

    [Fact]
    public void HostMakesTheRoomsMatchAndAJoinerRunJoinsIt()
    {
        string data = NewDir();
        // An earlier launch on the same data directory, with another room and user, lists match
        // "88" first, so the listing holds several rooms in launch order.
        Play.Start("prototype", "--data", data, "--user", "5:carol:", "--room", "88:carol,dave").Run("", "");
        // The alice run hosts: it listens on port 9000, appends match "77", and spawns its own
        // cursor plus a non-local copy.
        Run(data, "1:alice:", "", "");
        var host = Players();
        Assert.Equal(9000, NetworkServer.listenPort);
        Assert.Equal(new[] { "88", "77" }, Matches().Select(m => m.GetProperty("name").GetString()));
        Assert.True(host[0].isLocalPlayer);
        Assert.False(host[1].isLocalPlayer);
        Assert.False(GlobalVariables.globalVars.isSinglePlayer);

        // bob's run on the same data directory finds match "77" and joins instead of hosting, so
        // it leaves listenPort at 0.
        Run(data, "2:bob:", "", "", "");
        Assert.Equal(0, NetworkServer.listenPort);
        // the joiner lists only its own room's match
        Assert.Equal((1, 2), (MatchPlayers("88"), MatchPlayers("77")));
        // After the join, the local cursor (sorted first by Players) is the object recorded as
        // localCursorGO, and the info text has been cleared.
        Assert.Same(GlobalVariables.globalVars.localCursorGO, Players()[0].gameObject);
        Assert.Equal(2, Players().Length);
        Assert.Equal("", InfoText());
        Play.NoExceptions();
    }

    [Fact]
    public void JoinerRetriesUntilAMatchIsListedAndOtherRunsPlaySingle()
    {
        Run(NewDir(), "1:alice:", "", "");
        // The host's file path is captured now, because the next run moves persistentDataPath.
        string hostMatches = Path.Combine(Application.persistentDataPath, "matches.json");
        // The joiner's own data directory has no listing, so after 2.5 seconds it still has no
        // players and keeps showing the joining text.
        var joiner = Run(NewDir(), "2:bob:", "wait:2.5");
        Assert.Empty(Players());
        Assert.Equal("JOINING ROOM", InfoText());
        // Copying the host's listing into the joiner's directory makes the match visible; within
        // 1.1 more seconds the joiner retries and connects.
        File.Copy(hostMatches, Path.Combine(Application.persistentDataPath, "matches.json"));
        joiner.Run("wait:1.1");
        Assert.Equal(2, Players().Length);

        // no user, then a user on a normal launch
        foreach (var options in new[] { new string[0], new[] { "--user", "1:alice:" } })
        {
            Play.Start("prototype", options).Run("", "");
            AssertSinglePlayer();
        }

        // A room run that receives "disconnect" after joining falls back to single player.
        Run(NewDir(), "1:alice:", "", "", "").Run("disconnect");
        AssertSinglePlayer();
        Play.NoExceptions();
    }

    [Fact]
    public void RemoteCopyDrawsTheHostsStrokesInTheSyncedMaterial()
    {
        var s = Run(NewDir(), "1:alice:", "");
        var red = Resources.Load("color_picker_colors/standard/Red") as Material;
        // pick the red swatch, then look ahead again (the hand hangs on the head)
        s.Run("key:Escape", "look:Swatch5", "look:Swatch5", "key:Escape", "look:Splash");
        // Three held frames, with the hand moving along x at height 1.2, paint the host's first
        // stroke, and the copy reports painting while it follows.
        s.Run("hand:0,1.2,0.5 mouse", "hand:0.1,1.2,0.5 mouse", "hand:0.2,1.2,0.5 mouse");
        var copy = Players()[1];
        Assert.True(copy.isPainting);
        // the copy is a frame behind, so each stroke ends with two idle frames
        s.Run("", "", "hand:0,1,0.5 mouse", "hand:0.1,1,0.5 mouse", "hand:0.2,1,0.5 mouse", "", "");

        // After the second stroke and its idle frames, the copy has stopped painting and has
        // resolved the synced material to the red asset itself, both as currentMaterial and on its
        // renderer.
        Assert.False(copy.isPainting);
        Assert.Same(red, copy.currentMaterial);
        Assert.Same(red, copy.GetComponent<MeshRenderer>().sharedMaterial);
        // both of the copy's strokes are filed under the other player's, the first one too
        var local = Play.Strokes().Where(p => Play.Vertices(p) > 0).ToArray();
        var remote = Play.Strokes("OtherStrokes").Where(p => Play.Vertices(p) > 0).ToArray();
        Assert.Equal(2, local.Length);
        Assert.Equal(2, remote.Length);
        // The host's strokes use another Material object than the loaded red asset, while the
        // copy's strokes share that asset. The vertex counts match pair by pair, so each stroke is
        // copied with the same geometry.
        Assert.All(local, p => Assert.NotSame(red, p.GetComponent<MeshRenderer>().sharedMaterial));
        Assert.All(remote, p => Assert.Same(red, p.GetComponent<MeshRenderer>().sharedMaterial));
        Assert.Equal(local.Select(Play.Vertices), remote.Select(Play.Vertices));
        Play.NoExceptions();
    }

    [Fact]
    public void UnknownMaterialNameFallsBackToThePreviousMaterial()
    {
        var s = Run(NewDir(), "1:alice:", "");
        // a colour taken from the picker texture is a new material with no swatch name
        s.Run("key:Escape", "handlook:PickerTexture mouse", "", "");
        var copy = Players()[1];

        // The copy still records the received name and sets currentMaterial to the painter's brush
        // resource. Its renderer stays on previousMaterial, so an unmatched name does not change
        // what the copy shows.
        Assert.Equal("paintersBrush(Clone)", copy.currentMaterialName);
        Assert.Same(Resources.Load("stroke/brushes/paintersBrush"), copy.currentMaterial);
        Assert.Same(copy.previousMaterial, copy.GetComponent<MeshRenderer>().sharedMaterial);
        Play.NoExceptions();
    }

    /// <summary>
    /// Writes a zero-filled w×h RGBA PNG into a new temp directory and returns its file URI. Each
    /// test gives its pictures different sizes so it can tell which one was loaded.
    /// </summary>
    static string Png(int w, int h)
    {
        string path = Path.Combine(NewDir(), "me.png");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        using (var f = File.Create(path))
            new StbImageWriteSharp.ImageWriter().WritePng(new byte[w * h * 4], w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, f);
        return new Uri(path).AbsoluteUri;
    }

    [Fact]
    public void LabelsNameEachPlayerAndLoadTheLocalPicture()
    {
        string url = Png(6, 3), bobUrl = Png(5, 2);
        // The third field of --user is alice's picture URL, and "bob=" in the room list supplies
        // bob's. There is no --data here, so the default data directory is used.
        Play.Start("prototype", "--user", "1:alice:" + url, "--room", "77:alice,bob=" + bobUrl).Run("", "", "");
        var players = Players();
        var g = GlobalVariables.globalVars;

        // Names and picture URLs are both stored in room order, alice then bob.
        Assert.Equal(new[] { "alice", "bob" }, g.OculusUserNames);
        Assert.Equal(new[] { url, bobUrl }, g.OculusUserImages);
        // The host's copy of bob shows the 5×2 picture taken from the room entry.
        var bobPicture = (Texture2D)players[1].GetComponent<playerNameLabel>().playerImageGO.GetComponent<Renderer>().material.mainTexture;
        Assert.Equal((5, 2), (bobPicture.width, bobPicture.height));
        Assert.Equal("alice", Label(players[0]));
        Assert.Equal("bob", Label(players[1]));
        var label = players[0].GetComponent<playerNameLabel>();
        var tex = (Texture2D)label.playerImageGO.GetComponent<Renderer>().material.mainTexture;
        Assert.Equal((6, 3), (tex.width, tex.height));
        // The separate ProfilePicture object also shows the local player's 6×3 picture.
        var profile = (Texture2D)Play.Find("ProfilePicture").GetComponent<Renderer>().material.mainTexture;
        Assert.Equal((6, 3), (profile.width, profile.height));
        // On the host, secondPlayerMaterial goes to the non-local copy only, and the host's own
        // cursor keeps another material.
        Assert.NotSame(label.secondPlayerMaterial, players[0].GetComponent<MeshRenderer>().sharedMaterial);
        Assert.Same(label.secondPlayerMaterial, players[1].GetComponent<MeshRenderer>().sharedMaterial);
        Play.NoExceptions();
    }

    [Fact]
    public void JoinerTakesTheSecondMaterialAndSinglePlayerHidesTheLabels()
    {
        string data = NewDir();
        // alice hosts and paints one stroke with two held frames.
        Run(data, "1:alice:", "", "hand:0,1.2,0.5 mouse", "hand:0.1,1.2,0.5 mouse", "");
        // the first player's strokes keep its own material
        Assert.Same(Resources.Load("stroke/brushes/paintersBrush"), Play.Strokes()[0].GetComponent<MeshRenderer>().sharedMaterial);
        // and the copy's second material stays off its own cursor
        Assert.Same(Players()[0].GetComponent<BrushScript>().strokeMaterial, Players()[0].currentMaterial);
        // bob joins with a 5×2 picture and paints after five idle frames.
        var joiner = Run(data, "2:bob:" + Png(5, 2), "", "", "", "", "", "hand:0,1.2,0.5 mouse", "hand:0.1,1.2,0.5 mouse", "");
        var players = Players();
        var label = players[0].GetComponent<playerNameLabel>();
        // the copy keeps showing the other player's picture (alice's, none here), not this player's own
        var remote = (Texture2D)players[1].GetComponent<playerNameLabel>().playerImageGO.GetComponent<Renderer>().material.mainTexture;
        // alice's user entry has an empty picture field, so the copy shows a 4×4 texture rather
        // than bob's own 5×2 picture.
        Assert.Equal((4, 4), (remote.width, remote.height));
        Assert.Equal("bob", Label(players[0]));
        Assert.Equal("alice", Label(players[1]));
        // This is the mirror of the host: on the joiner, the local cursor takes
        // secondPlayerMaterial for both its renderer and its BrushScript stroke material.
        Assert.Same(label.secondPlayerMaterial, players[0].GetComponent<MeshRenderer>().sharedMaterial);
        Assert.Same(label.secondPlayerMaterial, players[0].GetComponent<BrushScript>().strokeMaterial);
        // the second player's strokes are drawn in its material
        var stroke = Play.Strokes()[0];
        Assert.True(Play.Vertices(stroke) > 0);
        Assert.Same(label.secondPlayerMaterial, stroke.GetComponent<MeshRenderer>().sharedMaterial);
        // a save of them loads back, though no brush resource bears the second material's name
        joiner.Run("key:Alpha1", "key:L", "key:Alpha1", "");
        // Two painted strokes carry the second material's colour afterwards, the original and the
        // reloaded one. They are matched by colour rather than by reference.
        Assert.Equal(2, Play.Strokes().Count(p => Play.Vertices(p) > 0 && p.GetComponent<Renderer>().sharedMaterial.color == label.secondPlayerMaterial.color));
        Play.NoExceptions();

        // the connection drops on the frame the labels start
        var s = Run(NewDir(), "1:alice:", "");
        // The labels are captured before the disconnect frame, since the check runs against these
        // same components afterwards.
        var labels = Players().Select(p => p.GetComponent<playerNameLabel>()).ToArray();
        s.Run("disconnect");
        // Neither the name object nor the picture object stays active on any captured label.
        Assert.All(labels, l => Assert.False(l.playerNameGO.activeSelf || l.playerImageGO.activeSelf));
        Play.NoExceptions();
    }
}
