/*
 * Tests the gaze-and-OK icon menu and the app button across scenes. Each test launches a scene
 * and, on Gear VR, usually first closes the help menu with CloseHelp. It then drives frames with
 * look:, mouse, key:, ovr: and hand: tokens. The checks cover tooltips, green highlights,
 * selection, the IconMenu parent and pose, and the Fly rig. Heard captures console output during
 * frames so the tests can look for the cue names uiSelect and uiOpenClose.
 */
using System;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

public class GazeMenuTests
{
    // Gear VR: the help menu's close icon, gazed then OK, then released
    static readonly string[] CloseHelp = { "look:CloseIcon", "look:CloseIcon mouse", "" };

    /// <summary>
    /// Reading .material gives the renderer its own material instance in Unity, so the colour
    /// reported belongs to that icon alone.
    /// </summary>
    static Color Colour(string icon) => Play.Get<MeshRenderer>(icon).material.color;

    static string Tip => Play.Get<TextMesh>("ToolTip").text;

    /// <summary>
    /// Console.Out is redirected only while the frames run and is restored in finally, even if a
    /// frame throws; everything printed is returned for substring checks.
    /// </summary>
    static string Heard(Session s, params string[] lines)
    {
        var w = new StringWriter();
        TextWriter old = Console.Out;
        Console.SetOut(w);
        try { s.Run(lines); } finally { Console.SetOut(old); }
        return w.ToString();
    }

    [Fact]
    public void GazeAndOkSelectOneBrushIconAmongItsSiblings()
    {
        var s = Play.Start("prototype");
        s.Run(CloseHelp);
        var repeat = Play.Get<Highlight_and_ToolTipText>("RepeatBrushIcon");
        var painters = Play.Get<Highlight_and_ToolTipText>("PaintersBrushIcon");

        // The tooltip shows only on the second gaze frame, because RepeatBrushIcon has a tag that
        // differs from the previous icon's.
        s.Run("look:RepeatBrushIcon", "look:RepeatBrushIcon");
        Assert.Equal("Dotted Brush", Tip);
        Assert.Equal(Color.green, Colour("RepeatBrushIcon"));
        // OK is pressed while gazing, then the gaze moves away for 0.3 seconds, so the selection
        // must persist without the gaze.
        string heard = Heard(s, "look:RepeatBrushIcon mouse", "look:ColorPickerTeleport", "wait:0.3");

        Assert.Contains("uiSelect", heard);
        Assert.Contains("OnClick", Play.Get<Animator>("RepeatBrushIcon").triggers);
        Assert.True(repeat.isSelected);
        // Selecting one brush icon leaves its sibling unselected and not green.
        Assert.False(painters.isSelected);
        Assert.Equal(Color.green, Colour("RepeatBrushIcon"));
        Assert.NotEqual(Color.green, Colour("PaintersBrushIcon"));
        Play.NoExceptions();
    }

    [Fact]
    public void OnlyANewTagRestartsTheWaitAndTheHighlightFadesAfterAGlance()
    {
        var s = Play.Start("prototype");
        s.Run(CloseHelp);

        // CloseIcon and LineModeIcon are both untagged: no wait
        s.Run("look:LineModeIcon");
        Assert.Equal("Line Mode", Tip);
        // The icon is still green after a 0.15 second wait.
        s.Run("wait:0.15");
        Assert.Equal(Color.green, Colour("LineModeIcon"));
        // A newly tagged icon keeps the old tip on its first frame and switches on the second.
        s.Run("look:RepeatBrushIcon");
        Assert.Equal("Line Mode", Tip);
        s.Run("look:RepeatBrushIcon");
        Assert.Equal("Dotted Brush", Tip);
        // PaintersBrushIcon shares RepeatBrushIcon's tag, so its tip appears on the first frame.
        s.Run("look:PaintersBrushIcon");
        Assert.Equal("Painter's Brush", Tip);

        // 5 and 8 frames after LineModeIcon's last gaze
        s.Run("wait:0.03");
        Assert.Equal(Color.green, Colour("LineModeIcon"));
        s.Run("wait:0.05");
        // By then LineModeIcon's highlight has faded, while the most recently gazed icon is still
        // green.
        Assert.NotEqual(Color.green, Colour("LineModeIcon"));
        Assert.Equal(Color.green, Colour("PaintersBrushIcon"));
    }

    [Fact]
    public void FlyIconFliesTheRigAlongTheGazeUntilEscape()
    {
        var s = Play.Start("prototype");
        var fly = Play.Get<Fly>("CameraMover");
        Transform rig = fly.transform;
        Assert.False(fly.enabled);
        s.Run(CloseHelp);

        // Selecting FlyIcon turns on Fly and hides the brush cursor, disabling its painting and
        // its renderer, and shows the rocket model.
        s.Run("look:FlyIcon", "look:ColorPickerTeleport");
        GameObject cursor = GameObject.FindGameObjectWithTag("cursor");
        Assert.True(fly.enabled);
        Assert.False(cursor.GetComponent<BrushScript>().enabled);
        Assert.False(cursor.GetComponent<MeshRenderer>().enabled);
        Assert.True(Play.Find("RocketCamModel").activeSelf);

        var steps = new float[4];
        for (int i = 0; i < 4; i++)
        {
            // the last press comes after a release
            if (i == 3) s.Run("");
            // Each step is the change in rig z over one held frame.
            float z = rig.position.z;
            s.Run("mouse");
            steps[i] = rig.position.z - z;
        }
        // The gaze points straight ahead, so the rig moves only along z. The step grows with each
        // held frame, and a fresh press after a release starts again at the first step.
        Assert.Equal(0f, rig.position.x, 5);
        Assert.Equal(0f, rig.position.y, 5);
        Assert.True(steps[0] > 0.08f && steps[1] > steps[0] && steps[2] > steps[1]);
        Assert.Equal(steps[0], steps[3], 5);

        // Escape stops flying and restores the cursor's brush and renderer.
        s.Run("key:Escape");
        Assert.False(fly.enabled);
        Assert.True(cursor.GetComponent<BrushScript>().enabled);
        Assert.True(cursor.GetComponent<MeshRenderer>().enabled);
        Assert.False(Play.Find("RocketCamModel").activeSelf);
        Play.NoExceptions();
    }

    [Fact]
    public void GearVrMenuFollowsTheControllerWhileHeldAndStaysOnRelease()
    {
        var s = Play.Start("prototype");
        s.Run(CloseHelp);
        Transform menu = Play.Find("IconMenu").transform, ctl = Play.Find("UI_Controller").transform;

        // Holding the button parents the menu to UI_Controller and matches its position and
        // facing.
        s.Run("look:ColorPickerTeleport mouse", "look:HelpSubMenu mouse");
        Assert.Same(ctl, menu.parent);
        Assert.True(ctl.position == menu.position && ctl.forward == menu.forward);
        s.Run("look:HelpSubMenu");
        Vector3 at = menu.position;
        // After the release the menu is unparented but stays exactly where it was last carried.
        s.Run("look:ColorPickerTeleport");
        Assert.Null(menu.parent);
        Assert.True(at == menu.position);
    }

    [Fact]
    public void HoldingWhileTheHandPointsAtAMenuLetsTheIconMenuGo()
    {
        var s = Play.Start("prototype");
        s.Run(CloseHelp);
        // Escape opens the picker, then a held press picks up the icon menu.
        s.Run("key:Escape", "look:ColorPickerTeleport mouse");
        Transform menu = Play.Find("IconMenu").transform;
        Assert.NotNull(menu.parent);

        // the hand ray reaches the open picker's swatch
        s.Run("look:Swatch1 mouse");
        // Once the held hand ray reaches a swatch, the menu is dropped.
        Assert.Null(menu.parent);
        Vector3 at = menu.position;
        // A later press on the swatch does not pick the menu up again, and the menu stays put.
        s.Run("look:Swatch1", "look:Swatch1 mouse");
        Assert.Null(menu.parent);
        Assert.True(at == menu.position);
    }

    [Fact]
    public void AppButtonTogglesTheMenuOn3dofAndRift()
    {
        foreach (var (scene, press) in new[] { ("samsung3DOF", "ovr:Back"), ("rift", "key:Escape") })
        {
            var s = Play.Start(scene);
            // opened, then closed
            s.Run("", press, "", press, "");
            GameObject menu = Play.Find("IconMenu"), brush = Play.Find("BrushModel");
            // In the closed state the brush model and the forward label show, and the OK label is
            // hidden.
            Assert.False(menu.activeSelf || GlobalVariables.globalVars.isMenuOpen);
            Assert.True(brush.activeSelf);
            Assert.False(Play.Find("OkLabel").activeSelf);
            Assert.True(Play.Find("ForwardLabel").activeSelf);

            // A press and release with the hand at a new spot opens the menu and plays
            // uiOpenClose.
            string heard = Heard(s, press + " hand:0.5,1.2,0.6", "");
            Assert.True(menu.activeSelf && GlobalVariables.globalVars.isMenuOpen);
            Assert.Null(menu.transform.parent);
            // The opened menu has no parent and sits at the scene's own UI controller, "_Rift" or
            // "_3DOF".
            Assert.True(menu.transform.position == Play.Find("UI_Controller" + (scene == "rift" ? "_Rift" : "_3DOF")).transform.position);
            Assert.False(brush.activeSelf);
            Assert.True(Play.Find("OkLabel").activeSelf);
            Assert.False(Play.Find("ForwardLabel").activeSelf);
            Assert.Contains("uiOpenClose", heard);
            Play.NoExceptions();
        }
    }

    [Fact]
    public void ClosingTheMenuInMoveCursorModeShowsTheMoveLabel()
    {
        var s = Play.Start("samsung3DOF");
        // The first sequence uses CloseIcon, OK and release, then Back; the second selects
        // MoveCursorIcon and then closes with Back.
        s.Run("look:CloseIcon", "look:CloseIcon ovr:One", "", "ovr:Back", "");
        s.Run("look:MoveCursorIcon", "look:MoveCursorIcon ovr:One", "", "ovr:Back", "");

        Assert.True(Play.Find("MoveCursorLabel").activeSelf);
        Assert.False(Play.Find("ForwardLabel").activeSelf);
    }

    [Fact]
    public void MenuRidesTheLeftHandAndAnOpenSubMenuShrinksItUntilClosed()
    {
        var s = Play.Start("rift");
        s.Run("");
        // On Rift, after one frame the menu is a child of the left hand anchor.
        Assert.Same(Play.Find("LeftHandAnchor").transform, Play.Find("IconMenu").transform.parent);

        s = Play.Start("prototype");
        Transform menu = Play.Find("IconMenu").transform;
        // The prototype starts with the help submenu open and the menu shrunk to 0.01.
        Assert.Equal(0.01f, menu.localScale.x, 5);
        s.Run("look:CloseIcon", "look:CloseIcon");
        Assert.True(Play.Find("HelpSubMenu").activeSelf);
        // The tooltip faces the same way as the main camera.
        Assert.True(Play.Find("ToolTip").transform.forward == Camera.main.transform.forward);
        s.Run("look:CloseIcon mouse");
        Assert.False(Play.Find("HelpSubMenu").activeSelf);
        // Closing the submenu returns the menu to unit scale.
        Assert.True(menu.localScale == Vector3.one);
        Play.NoExceptions();
    }
}
