/*
 * Tests brush behaviour and input mapping on each supported platform. Gear starts the prototype
 * scene and closes the help menu, Select chooses an icon by gaze then OK, and Paint draws one
 * stroke along z. Painted then picks the stroke object the tests read as the one just drawn. The
 * checks cover mesh vertices and UVs, stroke materials and shaders, the cursor's z under swipes
 * and touchpads, the picker, the width bar, glow, remote hand switching and the CustomInput
 * buttons. P is short for CustomInput.DevPlatform.
 */
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using P = CustomInput.DevPlatform;

public class PaintingTests
{
    // Gear VR: the head looks straight ahead, the hand paints along z at eye height (menu and swap icon off the line of sight).
    static readonly string[] Paint = { "look:Splash hand:0,1.6,0.3 mouse", "hand:0,1.6,0.4 mouse", "hand:0,1.6,0.5 mouse", "" };

    static Session Gear()
    {
        var s = Play.Start("prototype");
        // Gaze, OK, then release closes the help menu so that later gazes reach the icons.
        s.Run("look:CloseIcon", "look:CloseIcon mouse", "");
        return s;
    }

    /// <summary>
    /// Gaze, then gaze with OK, then a release frame, so the next press starts fresh.
    /// </summary>
    static void Select(Session s, string icon) => s.Run("look:" + icon, "look:" + icon + " mouse", "");

    /// <summary>
    /// The second-to-last stroke object is read as the finished stroke, and the newest is skipped.
    /// This throws when fewer than two exist.
    /// </summary>
    static paintStroke Painted() { var all = Play.Strokes(); return all[all.Length - 2]; }

    static Material Mat(paintStroke p) => p.GetComponent<MeshRenderer>().sharedMaterial;

    [Fact]
    public void LineModeKeepsOneQuadFromThePressPointToTheBrush()
    {
        var s = Gear();
        Select(s, "LineModeIcon");
        s.Run(Paint);

        Assert.True(GlobalVariables.globalVars.isUsingPenTool);
        // A line-mode stroke is a single quad of 8 vertices. Its ends sit 0.05 beyond the hand's
        // z: 0.3 gives 0.35 at the press and 0.5 gives 0.55 at the last held frame.
        Vector3[] v = Painted().GetComponent<MeshFilter>().mesh.vertices;
        Assert.Equal(8, v.Length);
        Assert.Equal(0.35f, v[0].z, 4);
        Assert.Equal(0.55f, v[1].z, 4);
        Select(s, "FreePaintIcon");
        s.Run(Paint);
        Assert.False(GlobalVariables.globalVars.isUsingPenTool);
        // Free paint builds a mesh with more vertices than the single quad.
        Assert.True(Play.Vertices(Painted()) > 8);
        Play.NoExceptions();
    }

    [Fact]
    public void SwipeAndMoveCursorModeMoveTheGearVrBrushAlongZ()
    {
        var s = Gear();
        Transform brush = Play.Find("Cursor(Clone)").transform;
        // A swipe (negative Mouse X) while painting pushes the brush out; touchpad y does so in move-cursor mode.
        s.Run("look:Splash hand:0,1.6,0.3 mouse axis:MouseX=-1", "mouse axis:MouseX=-1", "");
        // Each swipe frame moves z by 0.015 + z × 0.006. From 0, the first frame gives 0.015, and
        // the second adds 0.015 + 0.015 × 0.006 = 0.01509, for a total of 0.03009.
        Assert.Equal(0.015f + 0.01509f, brush.localPosition.z, 5);

        Select(s, "MoveCursorIcon");
        s.Run("look:Splash mouse ovr:touchpad=0,0.7", "");
        // A touchpad y of 0.7 gives a base of 0.0105 (0.7 × 0.015) plus the same 0.006 × z term,
        // starting from 0.03009.
        Assert.Equal(0.03009f + 0.0105f + 0.03009f * 0.006f, brush.localPosition.z, 5);
        Select(s, "MovePlayerIcon");
        float z = brush.localPosition.z;
        s.Run("look:Splash mouse ovr:touchpad=0,0.7", "");
        // In move-player mode the touchpad leaves the brush where it is.
        Assert.Equal(z, brush.localPosition.z);
        Play.NoExceptions();
    }

    [Fact]
    public void SwipeIgnoresSpikesAndStopsShortOfTheNearLimit()
    {
        var s = Gear();
        Transform brush = Play.Find("Cursor(Clone)").transform;
        // Sixty frames of positive swipe pull the brush in, and it settles between -0.8499 and
        // -0.82, short of the near limit.
        s.Run(Enumerable.Repeat("look:Splash hand:0,1.6,0.3 mouse axis:MouseX=1.9", 60).ToArray());
        float z = brush.localPosition.z;
        Assert.InRange(z, -0.8499f, -0.82f);

        s.Run("mouse axis:MouseX=-2.5");
        // A -2.5 swipe is ignored as a spike and leaves z unchanged.
        Assert.Equal(z, brush.localPosition.z);
        s.Run("mouse axis:MouseX=-1");
        // A -1 swipe steps 0.015 + z × 0.006, and with z negative the step is smaller than it is
        // at 0.
        Assert.Equal(z + 0.015f + z * 0.006f, brush.localPosition.z, 5);
        Play.NoExceptions();
    }

    [Fact]
    public void RemoteAndXimmerseTouchpadsPushTheCursorWithinTheirLimits()
    {
        // OK held: Samsung moves 1.5 per frame (pad up or centre forward), Ximmerse 2 (lower pad half forward).
        void Check(string scene, string first, string forward, string back, float near, float far)
        {
            var s = Play.Start(scene);
            // The first frame connects a remote (nothing for Ximmerse), and the wait lets the
            // setup finish.
            s.Run(first, "wait:1.1");
            Transform cursor = Play.Find("Cursor(Clone)").transform;
            // The frame counts are long enough that each run ends pinned at a limit, which the
            // exact Vector3 equality then checks.
            s.Run(Enumerable.Repeat(forward, 210).ToArray());
            Assert.Equal(new Vector3(0, 0, far), cursor.localPosition);
            s.Run(Enumerable.Repeat(back, 260).ToArray());
            Assert.Equal(new Vector3(0, 0, near), cursor.localPosition);
            Play.NoExceptions();
        }
        // Right and left Samsung remotes use the same limits, -71 and 300.
        Check("samsung3DOF", "ovr:connected=R", "ovr:One ovr:touchpad=0,0", "ovr:One ovr:touchpad=0,-0.5", -71, 300);
        Check("samsung3DOF", "ovr:connected=L", "ovr:One ovr:touchpad=0,0", "ovr:One ovr:touchpad=0,-0.5", -71, 300);
        Check("ximmerse", "", "x:click x:touch=0.5,0.5", "x:click x:touch=0.5,0.8", -220, 27);
    }

    [Fact]
    public void ColourPickerTogglesAndItsSwatchColoursTheNextStroke()
    {
        var s = Gear();
        // Escape opens the picker, and the red swatch's renderer turns on.
        s.Run("look:Splash key:Escape");
        var swatch = Play.Get<MeshRenderer>("Swatch5");
        Assert.True(GlobalVariables.globalVars.isMenuOpen);
        Assert.True(swatch.enabled);
        Assert.Equal("Red (Instance)", swatch.sharedMaterial.name);
        // While the picker is open, every stroke uses the Custom/XRay shader; once it closes, all
        // strokes use Standard.
        Assert.All(Play.Strokes(), p => Assert.Equal("Custom/XRay", Mat(p).shader.name));

        // Two gaze frames pick the red swatch, then Escape closes the picker and turns off the
        // swatch's collider.
        s.Run("look:Swatch5", "look:Swatch5", "look:Splash key:Escape");
        Assert.False(Play.Get<BoxCollider>("Swatch5").enabled);
        Assert.All(Play.Strokes(), p => Assert.Equal("Standard", Mat(p).shader.name));
        Assert.Equal(Color.red, Play.Get<MeshRenderer>("BrushTip").sharedMaterial.color);
        s.Run(Paint);
        Assert.Equal(Color.red, Mat(Painted()).color);

        // The left index trigger reopens the picker and turns the swatch collider back on.
        s.Run("ovr:LIndexTrigger");
        Assert.True(Play.Get<BoxCollider>("Swatch5").enabled);
        Play.NoExceptions();
    }

    [Fact]
    public void PickerPixelUnderTheHandRayColoursTipPreviewAndNextStroke()
    {
        var s = Gear();
        var cyan = new Color(0, 1, 1);
        // The hand ray's pixel colour on the picker becomes the current stroke colour and is also
        // shown on the tip and the preview.
        s.Run("wait:1", "look:Splash handlook:PickerTexture mouse");
        Assert.Equal(cyan, BrushScript.currentStroke.color);
        Assert.Equal(cyan, Play.Get<MeshRenderer>("BrushTip").sharedMaterial.color);
        Assert.Equal(cyan, Play.Get<MeshRenderer>("BrushPreview").sharedMaterial.color);
        // Gear VR shows the reticle instead of the brush while the ray is on a menu.
        Assert.True(Play.Find("Reticle").activeSelf);
        Assert.False(Play.Find("BrushModel").activeSelf);

        // Moving the ray back to the scene shows the brush model again, and the next stroke is
        // cyan.
        s.Run(new[] { "handlook:Splash" }.Concat(Paint).ToArray());
        Assert.False(Play.Find("Reticle").activeSelf);
        Assert.True(Play.Find("BrushModel").activeSelf);
        Assert.Equal(cyan, Mat(Painted()).color);

        // Hand controls draw the laser to the hit point while the picker is open.
        s = Play.Start("samsung3DOF");
        // Connect the right remote, wait, open the picker with the left trigger, then point at the
        // texture with OK held.
        s.Run("ovr:connected=R", "wait:1", "ovr:LIndexTrigger", "handlook:PickerTexture ovr:One");
        var laser = Play.Get<LineRenderer>("LaserPointer");
        Assert.True(laser.enabled);
        // The laser's second point lands on the picker texture's position.
        Assert.True(laser.positions[1] == Play.Find("PickerTexture").transform.position);
        Assert.Equal(cyan, BrushScript.currentStroke.color);
        // The trigger closes the picker, and the laser turns off.
        s.Run("ovr:LIndexTrigger", "");
        Assert.False(laser.enabled);
        Play.NoExceptions();
    }

    [Fact]
    public void RepeatBrushIconRepeatsTheTextureOnTheNextStroke()
    {
        var s = Gear();
        Select(s, "RepeatBrushIcon");
        // The preview shares the current stroke's material object.
        Assert.Same(BrushScript.currentStroke.strokeMaterial, Play.Get<MeshRenderer>("BrushPreview").sharedMaterial);
        s.Run(Paint);
        Assert.Equal("dottedBrush(Clone)", Mat(Painted()).name);
        // Repeat mode stretches the UVs to x = 2 so the texture repeats along the stroke, while
        // the painter's brush stays at 1.
        Assert.Equal(2f, Painted().GetComponent<MeshFilter>().mesh.uv.Max(u => u.x));

        Select(s, "PaintersBrushIcon");
        s.Run(Paint);
        Assert.Equal("paintersBrush(Clone)", Mat(Painted()).name);
        Assert.Equal(1f, Painted().GetComponent<MeshFilter>().mesh.uv.Max(u => u.x));
        Play.NoExceptions();
    }

    [Fact]
    public void BrushSwapIconPaintsTheNextStrokeWithTheCarriedMaterial()
    {
        var s = Gear();
        // The swap icon sits 0.12 above and 0.1 ahead of the hand: put it on the line of sight.
        s.Run("look:Splash hand:0,1.48,0.5", "");
        // Looking at the swap icon hides the normal cursor and brings up SpiralCursor.
        var spiral = Play.Get<BrushScript>("SpiralCursor");
        Assert.False(Play.Find("Cursor(Clone)").activeSelf);
        Assert.True(spiral.gameObject.activeInHierarchy);

        s.Run(Paint);
        // The stroke shares the spiral cursor's material instance, a painter's brush one.
        Assert.Same(spiral.strokeMaterial, Mat(Painted()));
        Assert.StartsWith("paintersBrush", Mat(Painted()).name);
        Play.NoExceptions();
    }

    [Fact]
    public void WidthBarHitSetsTheNextStrokeWidthAndThePreviewKeepsAMinimum()
    {
        var s = Play.Start("samsung3DOF");
        // The menu opens at the hand (Back released): this puts the bar's centre 0.3 below the line of sight.
        s.Run("ovr:connected=R look:CloseIcon", "look:CloseIcon ovr:One", "", "wait:1", "look:Splash hand:2.3,0.8,0 ovr:Back", "", "ovr:One", "ovr:Back", "");
        // A bar hit at the bar's centre gives a width of 0.02 and a preview y scale of 0.006.
        Assert.Equal(0.02f, BrushScript.currentStroke.strokeWidthFromMenu, 5);
        Assert.Equal(0.006f, Play.Find("BrushPreview").transform.localScale.y, 5);
        s.Run("hand:2.4,0.8,0 ovr:Any=0.8", "hand:2.5,0.8,0 ovr:Any=0.8", "hand:2.6,0.8,0 ovr:Any=0.8", "");
        Vector3[] v = Painted().GetComponent<MeshFilter>().mesh.vertices;
        // The first and third vertices lie one stroke width apart, so the painted width is 0.02.
        Assert.Equal(0.02f, Vector3.Distance(v[0], v[2]), 5);

        // A hit lower on the bar gives 0.002. The preview does not scale in proportion to the
        // width (0.006 for 0.02, but 0.001 for 0.002).
        s.Run("hand:2.3,0.62,0 ovr:Back", "", "ovr:One");
        Assert.Equal(0.002f, BrushScript.currentStroke.strokeWidthFromMenu, 5);
        Assert.Equal(0.001f, Play.Find("BrushPreview").transform.localScale.y, 5);
        Play.NoExceptions();
    }

    [Fact]
    public void GlowIconTogglesEmissionOnTheNextStroke()
    {
        var s = Gear();
        Select(s, "GlowIcon");
        // The preview picks up the glowing stroke material straight away.
        Assert.True(BrushScript.currentStroke.isGlowing);
        Assert.Same(BrushScript.currentStroke.strokeMaterial, Play.Get<MeshRenderer>("BrushPreview").sharedMaterial);
        s.Run(Paint);
        Assert.True(Mat(Painted()).IsKeywordEnabled("_EMISSION"));

        Select(s, "GlowIcon");
        s.Run(Paint);
        // A second select turns emission off for the next stroke.
        Assert.False(Mat(Painted()).IsKeywordEnabled("_EMISSION"));
        Play.NoExceptions();
    }

    [Fact]
    public void ConnectingTheOtherRemoteMovesTheBrushToThatHand()
    {
        var s = Play.Start("samsung3DOF");
        s.Run("ovr:connected=R", "wait:0.5");
        Transform brush = Play.Find("Cursor(Clone)").transform;
        Assert.Equal("RightHandAnchor", brush.parent.name);

        s.Run("ovr:connected=L");
        // Connecting the left remote moves the brush to the left hand object at its exact
        // position, and reconnecting the right one moves it back.
        Assert.Equal("LeftHandPlayerObject", brush.parent.name);
        Assert.True(brush.position == brush.parent.position);
        s.Run("ovr:connected=R");
        Assert.Equal("RightHandAnchor", brush.parent.name);
        Play.NoExceptions();
    }

    [Fact]
    public void EachPlatformActivatesItsRigAndMapsTriggerOkAndAppButton()
    {
        // Every mapped input is tried on every platform, so each check also proves that the other
        // tokens do not trigger it.
        string[] tokens = { "mouse", "ovr:Any=0.8", "ovr:RIndexTrigger=0.8", "x:trigger=0.8", "ovr:One", "x:click", "ovr:Back", "x:app", "key:Escape" };
        // scene, platform, trigger token, OK token, app button token (fires on press for Ximmerse, on release for the others)
        var rows = new[] {
            ("prototype", P.gearVR, "mouse", "mouse", "key:Escape"),
            ("samsung3DOF", P.samsung_3dof, "ovr:Any=0.8", "ovr:One", "ovr:Back"),
            ("rift", P.rift, "ovr:RIndexTrigger=0.8", "ovr:One", "key:Escape"),
            ("ximmerse", P.ximmerse, "x:trigger=0.8", "x:click", "x:app"),
            ("ximmerse_3dof", P.ximmerse_3dof, "x:trigger=0.8", "x:click", "x:app") };
        foreach (var (scene, platform, trigger, ok, app) in rows)
        {
            var s = Play.Start(scene);
            s.Run("wait:1.1");
            CustomInput ci = CustomInput.customInput;
            Assert.Equal(platform, ci.devPlatform);
            Assert.True(Play.Find("CameraRig").activeSelf);
            // Every platform except Gear VR uses hand controls, and only the Ximmerse platforms
            // create rc.
            Assert.Equal(platform != P.gearVR, GlobalVariables.globalVars.usingHandControls);
            Assert.Equal(platform == P.ximmerse || platform == P.ximmerse_3dof, ci.rc != null);
            foreach (string t in tokens)
            {
                s.Run(t);
                // The comparison holds only when the token is exactly the platform's trigger and
                // the trigger reads down, or is any other token and reads up.
                Assert.True(t == trigger == ci.RightTriggerIsDown(), scene + " trigger " + t);
                Assert.True(t == ok == ci.OkButtonDown(), scene + " OK " + t);
                // The app button is read on the press frame and on the following empty frame, then
                // compared with the moment the row says it fires.
                bool appPressed = ci.AppButtonDown();
                s.Run("");
                bool appReleased = ci.AppButtonDown();
                Assert.True(t == app == (app == "x:app" ? appPressed : appReleased), scene + " app " + t);
            }
            Play.NoExceptions();
        }
    }
}
