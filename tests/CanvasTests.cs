/*
 * Runs the painting scenes through Play and checks what the canvas does: undo, clearing through
 * the bomb menu, saving and loading slots by icon or by key, restoring brush and glow, background
 * colour, and screen capture. Each string given to Run is treated as one step of input. Steps use
 * "look:" for a gaze target, "hand:" for a controller position, "mouse", "ovr:" or "x:" for
 * presses, "key:" for keys and "wait:" for seconds. Strokes come from Play.Strokes and are
 * compared either by identity or by vertex count and colour. Save slots live under
 * Application.persistentDataPath, and captures go to a folder in s.dataDir.
 */
using System;
using System.IO;
using System.Linq;
using StbImageSharp;
using UnityEngine;
using Xunit;

public class CanvasTests
{
    // Gear VR: the hand sits at the eye so it points where the head looks, then the help menu is closed.
    static readonly string[] CloseHelp = { "hand:0,1.6,0", "look:CloseIcon", "look:CloseIcon mouse", "" };
    /// <summary>
    /// Escape is pressed, then the gaze rests on SettingsGear for two steps; in the bomb tests this
    /// leaves the Bomb collider enabled, which means the clear menu is open.
    /// </summary>
    static readonly string[] OpenClearMenu = { "key:Escape", "look:SettingsGear", "look:SettingsGear" };

    /// <summary>
    /// Three steps with the mouse held move the hand along x at height y, one unit ahead, drawing
    /// one stroke. The final hand step without the mouse ends the stroke, so the next Paint starts
    /// a new one.
    /// </summary>
    static string[] Paint(string y) =>
        new[] { "look:MyStrokes", $"hand:0,{y},1 mouse", $"hand:0.1,{y},1 mouse", $"hand:0.2,{y},1 mouse", "hand:0,1.6,0" };

    /// <summary>
    /// A stroke's look is its vertex count paired with its shared material colour. Comparing looks
    /// lets saved strokes match loaded strokes, which are different objects.
    /// </summary>
    static (int, Color)[] Looks(params paintStroke[] strokes) =>
        strokes.Select(p => (Play.Vertices(p), p.GetComponent<Renderer>().sharedMaterial.color)).ToArray();

    static Material Background => Play.Get<Renderer>("Background").sharedMaterial;

    static string Slot(int n) => Path.Combine(Application.persistentDataPath, "saveSlot" + n + ".dat");

    [Fact]
    public void UndoIconRemovesTheLastFinishedStrokeOncePerPress()
    {
        var s = Play.Start("prototype");
        s.Run(CloseHelp);
        s.Run(Paint("1.5"));
        s.Run(Paint("1.2"));
        var all = Play.Strokes();
        int n = all.Length;
        // The newest entry, all[n - 1], is the stroke still open; all[n - 2] is the last finished
        // stroke, the one undo should remove.
        Assert.True(Play.Vertices(all[n - 2]) > 0);

        // Holding the mouse over three steps counts as a single press, so only all[n - 2] goes and
        // the open stroke stays last.
        s.Run("look:UndoIcon", "look:UndoIcon mouse", "look:UndoIcon mouse", "look:UndoIcon mouse");
        Assert.Equal(all.Take(n - 2).Append(all[n - 1]), Play.Strokes());
        Assert.False(Play.Get<MeshRenderer>("UndoIcon").enabled);
        // A second, separate press removes the stroke before it, all[n - 3].
        s.Run("look:UndoIcon", "look:UndoIcon mouse");
        Assert.Equal(all.Take(n - 3).Append(all[n - 1]), Play.Strokes());
        Play.NoExceptions();
    }

    [Fact]
    public void XimmerseAppButtonUndoesOncePerPressButKeepsALoneStroke()
    {
        var s = Play.Start("ximmerse");
        s.Run("");
        // At start the canvas holds one stroke, and the app button must not undo it.
        var lone = Play.Strokes();
        Assert.Single(lone);
        s.Run("x:app", "");
        Assert.Equal(lone, Play.Strokes());

        // A trigger value of 0.8 above 0 holds the stroke across three steps, and the empty step
        // releases it. Each of these two lines adds a stroke, giving three in total.
        s.Run("hand:0,1.5,1 x:trigger=0.8", "hand:0.1,1.5,1 x:trigger=0.8", "hand:0.2,1.5,1 x:trigger=0.8", "");
        s.Run("hand:0,1.2,1 x:trigger=0.8", "hand:0.1,1.2,1 x:trigger=0.8", "hand:0.2,1.2,1 x:trigger=0.8", "");
        var all = Play.Strokes();
        Assert.Equal(3, all.Length);
        // The app button held for three steps is one press, so only the middle stroke, all[1], is
        // removed.
        s.Run("x:app", "x:app", "x:app");
        Assert.Equal(new[] { all[0], all[2] }, Play.Strokes());
        Play.NoExceptions();
    }

    [Fact]
    public void BombClearsOncePerBlastThenItsMenuClosesAndTheGearOpensItAgain()
    {
        var s = Play.Start("prototype");
        s.Run(CloseHelp);
        s.Run(Paint("1.5"));
        Background.color = Color.blue;
        s.Run(OpenClearMenu);
        s.Run("look:Bomb", "look:Bomb");
        Assert.True(Play.Get<BoxCollider>("Bomb").enabled);
        Assert.True(Play.Get<ParticleSystem>("Wick").isPlaying);

        // The blast replaces every stroke with a single empty one and resets the background, which
        // was set to blue earlier, back to white.
        s.Run("look:Bomb mouse", "look:Bomb");
        var fresh = Assert.Single(Play.Strokes());
        Assert.Equal(0, Play.Vertices(fresh));
        Assert.Equal(Color.white, Background.color);
        // a second press during the blast does nothing
        s.Run("look:Bomb mouse", "look:Bomb");
        Assert.Same(fresh, Assert.Single(Play.Strokes()));

        // About two seconds after the blast the clear menu closes, so both the Bomb collider and
        // the DontClear renderer are disabled.
        s.Run("wait:2.1");
        Assert.False(Play.Get<BoxCollider>("Bomb").enabled);
        Assert.False(Play.Get<MeshRenderer>("DontClear").enabled);

        s.Run(Paint("1.2"));
        Assert.True(Play.Vertices(Play.Strokes()[0]) > 0);
        s.Run(OpenClearMenu);
        // Once the gear reopens the menu, a new press clears again.
        s.Run("look:Bomb", "look:Bomb mouse", "look:Bomb");
        Assert.Equal(0, Play.Vertices(Assert.Single(Play.Strokes())));
        Play.NoExceptions();
    }

    [Fact]
    public void DontClearBacksOutAndKeyGClears()
    {
        var s = Play.Start("prototype");
        s.Run(CloseHelp);
        s.Run(Paint("1.5"));
        var all = Play.Strokes();
        s.Run(OpenClearMenu);
        // Two steps of gazing at DontClear close the menu without a press and leave the strokes
        // untouched.
        s.Run("look:DontClear", "look:DontClear", "");
        Assert.False(Play.Get<BoxCollider>("Bomb").enabled);
        Assert.Equal(all, Play.Strokes());

        // G, while gazing at the canvas, clears it to one empty stroke.
        s.Run("look:MyStrokes key:G");
        Assert.Equal(0, Play.Vertices(Assert.Single(Play.Strokes())));
        Play.NoExceptions();
    }

    [Fact]
    public void SaveIconThenClearThenLoadIconGivesBackStrokesAndBackground()
    {
        var s = Play.Start("prototype");
        s.Run(CloseHelp);
        s.Run("key:Escape", "look:Swatch5", "look:Swatch5", "key:Escape");
        s.Run(Paint("1.5"));
        // the picker texture's centre (cyan) goes to the brush preview, then OK on the icon gives it to the background
        s.Run("key:Escape", "look:PickerTexture", "look:PickerTexture mouse", "key:Escape");
        s.Run("look:BackgroundIcon", "look:BackgroundIcon mouse", "");
        var cyan = new Color(0, 1, 1);
        Assert.Equal(cyan, Background.color);
        var saved = Looks(Play.Strokes());
        Assert.Contains(saved, l => l.Item1 > 0 && l.Item2 == Color.red);

        s.Run("look:SaveIcon1", "look:SaveIcon1 mouse");
        Assert.Equal("DONE!", Play.Get<TextMesh>("SaveLabel1").text);
        // The DONE! label goes back to SAVE 1 after about a second.
        s.Run("wait:1.1");
        Assert.Equal("SAVE 1", Play.Get<TextMesh>("SaveLabel1").text);

        s.Run("look:MyStrokes key:G", "look:LoadIcon1", "look:LoadIcon1 mouse");
        var loaded = Looks(Play.Strokes());
        // Compared with saved, the loaded strokes have one extra stroke at each end, so the range
        // [1..^1] drops those two before comparing.
        Assert.Equal(saved, loaded[1..^1]);
        Assert.Equal(cyan, Background.color);
        Assert.Equal("DONE!", Play.Get<TextMesh>("LoadLabel1").text);
        Play.NoExceptions();
    }

    [Fact]
    public void SaveMenuIconOpensTheSlotAMenuWhoseIconsSaveAndLoadSlotZero()
    {
        var s = Play.Start("prototype");
        s.Run(CloseHelp);
        s.Run(Paint("1.5"));
        var saved = Looks(Play.Strokes());

        s.Run("look:SaveMenuIcon", "look:SaveMenuIcon mouse", "");
        // The icon press fires RotateToSettings on IconMenu and enables SaveSlotA. Two steps of
        // gazing at SaveSlotA, with no press, are enough to write slot 0.
        Assert.Contains("RotateToSettings", Play.Get<Animator>("IconMenu").triggers);
        Assert.True(Play.Get<BoxCollider>("SaveSlotA").enabled);
        s.Run("look:SaveSlotA", "look:SaveSlotA");
        Assert.True(File.Exists(Slot(0)));

        // LoadSlotA clears the canvas itself, loads slot 0 and closes the menu
        s.Run("look:LoadSlotA", "look:LoadSlotA", "");
        Assert.Equal(saved, Looks(Play.Strokes())[1..^1]);
        Assert.False(Play.Get<BoxCollider>("LoadSlotA").enabled);
        Play.NoExceptions();
    }

    [Fact]
    public void KeysSaveAnEmptyCanvasAndLoadInTheModeLastChosen()
    {
        var s = Play.Start("prototype");
        // no mode key yet: digits save
        s.Run("key:Alpha0");
        Assert.True(File.Exists(Slot(0)));
        var start = Play.Strokes();

        // After L, digits load. Loading slot 3, which nothing has written, leaves the strokes
        // unchanged.
        s.Run("key:L", "key:Alpha3");
        Assert.Equal(start, Play.Strokes());
        s.Run("key:Alpha0");
        // Loading slot 0 adds two strokes. With 1 stroke at start the count becomes 3.
        Assert.Equal(start.Length + 2, Play.Strokes().Length);

        // S switches back to saving, so slot 1 records every current stroke, start.Length + 2 of
        // them.
        s.Run("key:S key:Alpha1");
        var data = JsonUtility.FromJson<SaveLoadControl.SerializableMeshData>(File.ReadAllText(Slot(1)));
        Assert.Equal(start.Length + 2, data.allMeshData.Length);
        Play.NoExceptions();
    }

    [Fact]
    public void AGlowingDottedStrokeComesBackWithItsBrushAndGlow()
    {
        var s = Play.Start("prototype");
        s.Run(CloseHelp);
        // Glow and the repeat brush are switched on before painting. The stroke is then saved to
        // slot 1, cleared with G and loaded back, so only the loaded copy has vertices.
        s.Run("look:GlowIcon", "look:GlowIcon mouse", "", "look:RepeatBrushIcon", "look:RepeatBrushIcon mouse", "");
        s.Run(Paint("1.5"));
        s.Run("key:Alpha1", "key:G", "key:L key:Alpha1");

        var back = Play.Strokes().Single(p => Play.Vertices(p) > 0);
        Assert.Equal("dottedBrush", back.currentStroke.originalMaterialName);
        Assert.True(back.currentStroke.isGlowing);
        Assert.True(back.GetComponent<Renderer>().sharedMaterial.IsKeywordEnabled("_EMISSION"));
        Play.NoExceptions();
    }

    [Fact]
    public void BackgroundIconTakesThePreviewColourSetWhenTheMenuOpens()
    {
        var s = Play.Start("samsung3DOF");
        // In this scene ovr:One acts as the press. Back, read on its release, opens the icon menu,
        // and the brush preview is red at that moment.
        s.Run("look:CloseIcon", "look:CloseIcon ovr:One", "");
        // Swatch5 is red; the Back button (on release) opens the icon menu
        s.Run("key:Escape", "look:Swatch5", "look:Swatch5", "key:Escape", "look:MyStrokes", "ovr:Back", "");
        Assert.Equal(Color.red, Play.Get<Renderer>("BrushPreview").sharedMaterial.color);
        Assert.Equal(Color.white, Background.color);

        // The background takes the preview colour only when the icon is pressed, not when the menu
        // opens.
        s.Run("look:BackgroundIcon", "look:BackgroundIcon ovr:One", "");
        Assert.Equal(Color.red, Background.color);
        Play.NoExceptions();
    }

    [Fact]
    public void CaptureCountsDownThenWritesThePngAndBringsTheMenuBack()
    {
        var s = Play.Start("prototype");
        s.Run(CloseHelp);
        s.Run("look:CaptureIcon", "look:CaptureIcon mouse", "wait:0.5");
        var text = Play.Get<TextMesh>("CountDownText");
        Assert.False(Play.Find("IconMenu").activeSelf);
        string folder = Path.Combine(s.dataDir, "PaintVR");
        // every name the two random numbers can make is taken already, and each is kept
        Directory.CreateDirectory(folder);
        // Each i gives the pair i / 100 and i % 100, written without padding. Different pairs can
        // make one name, for example 1 and 11 or 11 and 1 both give PaintVR111.png, so Distinct
        // removes the repeats.
        var taken = Enumerable.Range(0, 10000).Select(i => Path.Combine(folder, $"PaintVR{i / 100}{i % 100}.png")).Distinct().ToArray();
        foreach (string f in taken) File.WriteAllText(f, "x");
        // The countdown starts at 5 and loses one each second, with the icon menu hidden
        // meanwhile.
        foreach (string n in new[] { "5", "4", "3", "2", "1" })
        {
            Assert.Equal("Screen Capture in:\n" + n, text.text);
            s.Run("wait:1");
        }

        // With every two-number name taken, the capture must go to some other name and leave each
        // "x" file as it was.
        var png = Assert.Single(Directory.GetFiles(folder, "PaintVR*.png").Except(taken));
        Assert.All(taken, f => Assert.Equal("x", File.ReadAllText(f)));
        var image = ImageResult.FromMemory(File.ReadAllBytes(png), ColorComponents.RedGreenBlue);
        var tool = Play.Get<ScreenCapture_Tool>("ScreenCapture");
        Assert.Equal((tool.myRenderTexture.width, tool.myRenderTexture.height), (image.Width, image.Height));
        Color sky = Play.Get<Camera>("ScreenShotCam").backgroundColor;
        // The first pixel's RGB, rounded to bytes, must equal the ScreenShotCam background colour.
        // In the stubs, ReadPixels fills the image with that clear colour.
        Assert.Equal(new[] { sky.r, sky.g, sky.b }.Select(c => (int)Math.Round(c * 255)), image.Data.Take(3).Select(b => (int)b));
        Assert.Equal("", text.text);

        // The saved-to message shows about two seconds after the write. About three seconds later
        // the text is empty and the icon menu is active again.
        s.Run("wait:2");
        Assert.Equal("Screen saved to:\nDeviceStorage/PaintVR", text.text);
        Assert.False(Play.Find("IconMenu").activeSelf);
        s.Run("wait:3");
        Assert.Equal("", text.text);
        Assert.True(Play.Find("IconMenu").activeSelf);
        Play.NoExceptions();
    }
}
