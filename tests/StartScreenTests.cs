/*
 * Checks start screens, entitlement, splash and tutorials, quitting, device tuning, brush keys and
 * the QA mover by driving a started scene through Session.Run. Run takes one entry per step; an
 * entry may hold several space-separated inputs such as "wait:", "key:", "mouse", "axis:", "ovr:",
 * "look:" and "hand:". An empty entry is a step with no input, and it releases whatever was held
 * before. Timed behaviour is checked by waiting just short of a threshold and then just past it.
 * Results are read from static host state (EngineHost, OVRManager, CAPI), from scene objects, and
 * from marker files under the persistent data path.
 */
using System.IO;
using System.Linq;
using Oculus.Platform;
using Oculus.Platform.Models;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartScreenTests
{
    /// <summary>
    /// Builds n copies of one input so that a held button or axis lasts for n steps.
    /// </summary>
    static string[] Repeat(string line, int n) => Enumerable.Repeat(line, n).ToArray();
    /// <summary>
    /// Renderer.material returns the renderer's own instance, which is why expected names end in "
    /// (Instance)".
    /// </summary>
    static Material Mat(GameObject go) => go.GetComponent<MeshRenderer>().material;
    /// <summary>
    /// Marker files are written under the persistent data path, and each Play.Start gives that path
    /// a fresh folder, so no marker exists when a test starts.
    /// </summary>
    static bool Saved(string file) => File.Exists(Path.Combine(Application.persistentDataPath, file));

    [Fact]
    public void IntroPromptsThenErrsAndAConnectedRemoteLoadsThe3dofScene()
    {
        var s = Play.Start("intro");
        Text info = Play.Get<Text>("InfoText"), error = Play.Get<Text>("ErrorText");
        var vars = Play.Get<SceneVariables>("SceneVariables");

        // Waiting 3.9 s and then 0.2 s more brackets the 4-second point at which the prompt
        // appears. About 14 s after that, the prompt is hidden and the error text shows.
        s.Run("wait:3.9");
        Assert.False(info.enabled);
        s.Run("wait:0.2");
        Assert.True(info.enabled);
        Assert.Equal("CLICK OR TAP TO START", info.text);
        s.Run("wait:14");
        Assert.False(info.enabled);
        Assert.True(error.enabled);

        // A right remote connecting loads the 3DOF scene, and Assert.Same confirms that the
        // SceneVariables object lived through the load.
        s.Run("ovr:connected=R");
        Assert.Equal("samsung3DOF", EngineHost.sceneName);
        Assert.Same(vars, Play.Get<SceneVariables>("SceneVariables"));
        Play.NoExceptions();
    }

    [Fact]
    public void OculusGoGetsItsOwnSceneAndOkOrASpaceReleaseLoadsGearVR()
    {
        // The product name takes priority, so even a left controller leads to the OculusGo scene.
        Play.Start("intro", "--product", "Oculus Go").Run("ovr:connected=L");
        Assert.Equal("OculusGo", EngineHost.sceneName);

        var s = Play.Start("intro");
        // Pressing Space does not switch scenes; the following empty step, which releases the key,
        // does.
        s.Run("key:Space");
        Assert.Equal("intro", EngineHost.sceneName);
        s.Run("");
        Assert.Equal("prototype", EngineHost.sceneName);

        Play.Start("intro").Run("ovr:One");
        Assert.Equal("prototype", EngineHost.sceneName);
    }

    [Fact]
    public void RiftIntroAsksForTheEntitlementAfterThreeSecondsAndIsRefused()
    {
        // The 2.9 s and 0.2 s waits bracket the 3-second point at which the entitlement answer is
        // shown. Five seconds later the scene is still intro_rift.
        var s = Play.Start("intro_rift", "--app-id", "1234");
        var info = Play.Get<Text>("InfoText");

        s.Run("wait:2.9");
        Assert.Equal("", info.text);
        s.Run("wait:0.2");
        Assert.True(info.enabled);
        Assert.StartsWith("Yaaar Matey, this be a pirated build.", info.text);
        s.Run("wait:5");
        Assert.Equal("intro_rift", EngineHost.sceneName);
        Play.NoExceptions();
    }

    [Fact]
    public void NoOptionOrInputPassesTheEntitlementCheck()
    {
        // The same outcome is expected with no options at all and with every option at once,
        // including user, room, product and device.
        string[] none = { }, all = { "--app-id", "1", "--user", "7:ann:", "--room", "9:ann,bob", "--product", "Oculus Go", "--device", "SM-G920F" };
        foreach (string[] options in new[] { none, all })
        {
            var s = Play.Start("intro_rift", options);
            // One step combines a connect, an OK press and Space, then comes a release and a
            // 4-second wait, and the check still fails.
            s.Run("ovr:connected=R ovr:One key:Space", "", "wait:4");
            Assert.StartsWith("Yaaar Matey", Play.Get<Text>("InfoText").text);
            Assert.Equal("intro_rift", EngineHost.sceneName);
        }
    }

    [Fact]
    public void CoreInitializeHandsTheAppIdToAndroidPlatformWhichRefusesAnEmptyOne()
    {
        Play.Start("intro_rift", "--app-id", "7001");
        Assert.Equal("7001", CAPI.appId);
        Assert.Equal("", Play.Get<Text>("InfoText").text);

        // CAPI.appId still holds "7001" from the earlier start, because an empty id is refused
        // before it is stored. The refusal shows up as the SDK failure text.
        Play.Start("intro_rift");
        Assert.Equal("7001", CAPI.appId);
        Assert.StartsWith("Oculus Platform SDK failed to initialize", Play.Get<Text>("InfoText").text);
    }

    [Fact]
    public void AndroidPlatformChecksTheIdAndAnswersAsyncInitThroughItsRequest()
    {
        var platform = new AndroidPlatform();
        // A null id and an empty id both throw UnityException.
        Assert.Equal("AppID must not be null or empty", Assert.Throws<UnityException>(() => platform.Initialize(null)).Message);
        Assert.Throws<UnityException>(() => platform.AsyncInitialize(""));

        Message<PlatformInitialize> answer = null;
        // The completion callback has already run by the next line; if it had not, answer would
        // still be null and reading IsError would throw.
        platform.AsyncInitialize("8002").OnComplete(m => answer = m);
        Assert.False(answer.IsError);
        Assert.NotNull(answer.Data);
        Assert.Equal("8002", CAPI.appId);
    }

    [Fact]
    public void SplashPlaysItsOutroAndThenSpawnsTheTouchpadTutorial()
    {
        var s = Play.Start("prototype");
        var anim = Play.Get<Animator>("Splash");

        // The outro trigger fires at 3 s. The splash object turns off between 4.0 s and 4.2 s, and
        // at that point the tutorial clone is active.
        s.Run("wait:2.9");
        Assert.Empty(anim.triggers);
        s.Run("wait:0.2");
        Assert.Equal(new[] { "playSplashOutro" }, anim.triggers);
        s.Run("wait:0.9");
        Assert.True(anim.gameObject.activeSelf);
        s.Run("wait:0.2");
        Assert.False(anim.gameObject.activeSelf);
        Assert.True(Play.Find("TutorialManager(Clone)").activeInHierarchy);
        Play.NoExceptions();
    }

    [Fact]
    public void ATutorialSpawnsOnlyWhenItsOwnPlatformsMarkerFileIsAbsent()
    {
        // The marker file is created after start but before the 4.1 s wait, so the spawn decision
        // sees it. The helper returns the tutorial clone's name, or null if none spawned.
        string Spawned(string scene, string marker)
        {
            var s = Play.Start(scene);
            if (marker != null) File.Create(Path.Combine(Application.persistentDataPath, marker)).Close();
            s.Run("wait:4.1");
            Assert.False(Play.Find("Splash").activeSelf);
            return EngineHost.sceneObjects.FirstOrDefault(g => g.name.EndsWith("TutorialManager(Clone)"))?.name;
        }

        // samsung3DOF checks only the Malibu marker, prototype checks the touchpad marker, and
        // rift spawns no tutorial even when no marker exists.
        Assert.Equal("Sam_3DOF_TutorialManager(Clone)", Spawned("samsung3DOF", "tookGearTouchPadTutorial.dat"));
        Assert.Null(Spawned("samsung3DOF", "tookMalibuTutorial.dat"));
        Assert.Null(Spawned("prototype", "tookGearTouchPadTutorial.dat"));
        Assert.Null(Spawned("rift", null));
    }

    [Fact]
    public void TouchpadTutorialGoesFromHoldToSlideToMenuHintAndRecordsItWasTaken()
    {
        var s = Play.Start("prototype");
        s.Run("wait:4.1");
        var tut = Play.Get<TutorialManager>("TutorialManager(Clone)");
        var text = tut.tutorialTextGO.GetComponent<Text>();

        // 121 held mouse steps finish the hold step. At 119 steps, followed by a release and a 2 s
        // wait, the hold step is still shown.
        s.Run(Repeat("mouse", 121));
        Assert.StartsWith("SLIDE LEFT & RIGHT", text.text);
        Assert.True(tut.SlideCursorParticle.activeSelf);
        Assert.False(tut.TouchAndHoldParticle.activeSelf);
        s.Run(Repeat("axis:MouseX=0.4", 90));
        Assert.StartsWith("CHANGE BRUSH WITH MENU", text.text);
        Assert.False(tut.GearVR_ImageGO.activeSelf);
        // The tutorial removes itself between 4.9 s and 5.1 s after the menu hint. Unity's
        // overloaded == reports a destroyed object as null, so the test compares with == instead
        // of using Assert.Null.
        s.Run("wait:4.9");
        Assert.False(tut == null);
        s.Run("wait:0.2");
        Assert.True(tut == null);
        Assert.True(Saved("tookGearTouchPadTutorial.dat"));
    }

    [Fact]
    public void TouchpadTutorialWantsAFullHoldAndNinetySmallSlidesUnlessAOrBSkip()
    {
        var s = Play.Start("prototype");
        s.Run("wait:4.1");
        var text = Play.Get<TutorialManager>("TutorialManager(Clone)").tutorialTextGO.GetComponent<Text>();

        s.Run(Repeat("mouse", 119).Concat(new[] { "", "wait:2" }).ToArray());
        Assert.StartsWith("TOUCH & HOLD", text.text);
        s.Run("key:A");
        Assert.StartsWith("SLIDE LEFT & RIGHT", text.text);
        // a slide of 2 or more counts as a jump, not a slide
        s.Run(Repeat("axis:MouseX=2", 90).Concat(Repeat("axis:MouseX=-0.3", 89)).ToArray());
        Assert.StartsWith("SLIDE LEFT & RIGHT", text.text);
        s.Run("key:B");
        Assert.StartsWith("CHANGE BRUSH WITH MENU", text.text);
    }

    [Fact]
    public void ControllerTutorialRunsItsFourStepsInOrderAndRecordsItWasTaken()
    {
        // At 5.5 s the controller model is pitched (quaternion x below -0.5) and the OK button
        // carries the highlight material. The highlight's green channel follows PingPong(time, 1),
        // compared to 3 decimals.
        var s = Play.Start("samsung3DOF");
        s.Run("wait:5.5");
        var tut = Play.Get<Tutorial_Manager>("Sam_3DOF_TutorialManager(Clone)");
        Assert.True(tut.controller.transform.rotation.x < -0.5f);
        Assert.Equal("TutHighlight (Instance)", Mat(tut.okButton).name);
        Assert.Equal(Mathf.PingPong(Time.time, 1f), Mat(tut.okButton).color.g, 3);

        // After OK and 3 s, the OK button has its own black material back and the trigger is the
        // part highlighted.
        s.Run("ovr:One", "wait:3");
        Assert.StartsWith("TutOkButton", Mat(tut.okButton).name);
        Assert.Equal(Color.black, Mat(tut.okButton).color);
        Assert.Equal(Mathf.PingPong(Time.time, 1f), Mat(tut.trigger).color.g, 3);
        s.Run("ovr:Any=0.8", "", "wait:4");
        Assert.True(tut.moveButtons.activeSelf);
        // Three press-and-release pairs of OK leave the move buttons shown. The fourth press hides
        // them and moves the highlight to the menu button.
        s.Run("ovr:One", "", "ovr:One", "", "ovr:One", "");
        Assert.True(tut.moveButtons.activeSelf);
        s.Run("ovr:One", "wait:0.1");
        Assert.False(tut.moveButtons.activeSelf);
        Assert.Equal(Mathf.PingPong(Time.time, 1f), Mat(tut.menuButton).color.g, 3);

        // The Back press does not close the tutorial at once; it closes two steps later, and the
        // marker file is then written.
        s.Run("ovr:Back");
        Assert.True(tut.gameObject.activeSelf);
        s.Run("", "");
        Assert.False(tut.gameObject.activeSelf);
        Assert.True(Saved("tookMalibuTutorial.dat"));
        Play.NoExceptions();
    }

    [Fact]
    public void UKeySkipsTheOkWaitAndTheFourPresses()
    {
        var s = Play.Start("samsung3DOF");
        // U skips the OK step, so the trigger is highlighted after 3 s without any OK press. A
        // later U also skips the four presses.
        s.Run("wait:5.5", "key:U", "wait:3");
        var tut = Play.Get<Tutorial_Manager>("Sam_3DOF_TutorialManager(Clone)");
        Assert.Equal(Mathf.PingPong(Time.time, 1f), Mat(tut.trigger).color.g, 3);
        s.Run("ovr:Any=0.8", "", "wait:4");
        Assert.True(tut.moveButtons.activeSelf);
        s.Run("key:U", "");
        Assert.False(tut.moveButtons.activeSelf);
    }

    [Fact]
    public void ExitIconAndAReleasedBackKeyOpenTheQuitDialog()
    {
        var s = Play.Start("prototype");
        // A click on CloseIcon closes the help menu, and a click on ExitIcon opens the first quit
        // dialog. Escape opens the second only once it is released.
        s.Run("look:CloseIcon", "look:CloseIcon mouse", "look:CloseIcon", "look:ExitIcon", "look:ExitIcon mouse", "look:ExitIcon");
        Assert.Equal(1, OVRManager.quitDialogsOpened);
        s.Run("key:Escape", "");
        Assert.Equal(2, OVRManager.quitDialogsOpened);
    }

    [Fact]
    public void QuitWantsOkOnTheIconOrTheBackKeyReleasedAndNeverOn3dof()
    {
        var s = Play.Start("prototype");
        // Looking at ExitIcon without clicking, and pressing Escape without releasing it, open no
        // dialog.
        s.Run("look:CloseIcon", "look:CloseIcon mouse", "look:CloseIcon", "look:ExitIcon", "look:ExitIcon", "key:Escape");
        Assert.Equal(0, OVRManager.quitDialogsOpened);

        s = Play.Start("samsung3DOF");
        s.Run("key:Escape", "");
        Assert.False(Play.Get<backButtonGearVR>("BackButton").enabled);
        Assert.Equal(0, OVRManager.quitDialogsOpened);
    }

    [Fact]
    public void GearVRSetsClockLevelsDegradesOnAnS6AndShowsTheFrameRate()
    {
        // Setting both levels to -1 first shows that the scene itself assigned them, since these
        // statics keep their values between tests.
        OVRManager.cpuLevel = OVRManager.gpuLevel = -1;
        Play.Start("prototype", "--device", "SM-G920F").Run("", "");

        Assert.Equal(0, OVRManager.cpuLevel);
        Assert.Equal(2, OVRManager.gpuLevel);
        Assert.True(Play.Find("BackgroundLight").activeSelf);
        Assert.False(Play.Find("Background").activeSelf);
        Assert.False(Play.Find("GlowIcon").activeSelf);
        Assert.False(Camera.main.allowHDR);
        var fps = Play.Find("FPSCounter");
        Assert.Same(Camera.main.transform, fps.transform.parent);
        // The frame-rate counter is parented to the main camera and shows 60.
        Assert.Equal(60f, float.Parse(fps.GetComponent<Text>().text), 3);
    }

    [Fact]
    public void OnlyG92AndN92ModelsDegrade()
    {
        // SM-N920C degrades like SM-G920F, while SM-G950F keeps the full background, the glow icon
        // and HDR.
        Play.Start("prototype", "--device", "SM-N920C");
        Assert.False(Play.Find("Background").activeSelf);

        Play.Start("prototype", "--device", "SM-G950F");
        Assert.True(Play.Find("Background").activeSelf);
        Assert.False(Play.Find("BackgroundLight").activeSelf);
        Assert.True(Play.Find("GlowIcon").activeSelf);
        Assert.True(Camera.main.allowHDR);
    }

    [Fact]
    public void KeysARecolourAndBReappliesThePaintersBrushToTheNextStroke()
    {
        var s = Play.Start("prototype");
        // close the help menu, pick the dotted brush, look away to paint
        s.Run("look:CloseIcon", "look:CloseIcon mouse", "look:CloseIcon", "look:RepeatBrushIcon", "look:RepeatBrushIcon mouse", "look:Splash");
        Assert.Equal("dottedBrush", BrushScript.currentStroke.originalMaterialName);

        // A recolours to green and B reapplies the painter's brush. Three held steps paint one
        // stroke, and the empty step releases it, so exactly one stroke has vertices.
        s.Run("key:A", "key:B", "hand:0,1.5,0.5 mouse", "hand:0.1,1.5,0.5 mouse", "hand:0.2,1.5,0.5 mouse", "");
        Material painted = Play.Strokes().Single(p => Play.Vertices(p) > 0).GetComponent<MeshRenderer>().sharedMaterial;
        Assert.Equal("paintersBrush(Clone)", painted.name);
        Assert.Equal(Color.green, painted.color);
    }

    [Fact]
    public void QaMoverDriftsForwardAndTurnsWithTheAxes()
    {
        var s = Play.Start("prototype");
        Transform mover = Play.Find("QA_Mover").transform;

        // After 1 s the mover is at z = 0.1, so it drifts forward 0.1 units per second.
        s.Run("wait:1");
        Assert.Equal(0.1f, mover.position.z, 3);
        s.Run(Repeat("axis:Horizontal=1", 60));
        // The expected forward vector (0.5, _, -0.866) is a yaw of 150°, and the later y of -0.259
        // is sin 15°, a downward pitch of 15°.
        Assert.Equal(0.5f, mover.forward.x, 2);
        Assert.Equal(-0.866f, mover.forward.z, 2);
        s.Run(Repeat("axis:Vertical=1", 60));
        Assert.Equal(-0.259f, mover.forward.y, 2);
    }
}
