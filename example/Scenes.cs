/*
 * Fills the engine host's scene and prefab tables: two intro builders, and six paint builders
 * keyed by platform name, where prototype maps to gearVR and both samsung3DOF and OculusGo map to
 * samsung_3dof. The static helpers create objects with identity rotation and unit scale, give each
 * part its own Standard material, and make boxed gaze targets. Each paint load makes a fresh
 * PaintScene and wires it in numbered stages. Later stages read objects held in its fields, so the
 * tooltip, preview, stroke and spiral objects are built before the icons and brushes that take
 * them, and the platform's input scripts come last.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Example.Scenes;
using P = CustomInput.DevPlatform;

namespace Example
{
    /// <summary>
    /// The scenes and prefabs the game loads, built as the Unity scenes hold them. Layout: the camera
    /// sits at (0, 1.6, 0) looking along +z; the icon menu is to the front left, the colour picker and
    /// its sub menus straight ahead with a gap on the line of sight, the help menu above.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Layer numbers: UI is the default layer of Item and of the menu roots, so every gaze
        /// target lands on it unless told otherwise. PickerLayer is given only to the colour
        /// picker's texture quad, and the brush swap icon is the one Item put on layer 0.
        /// </summary>
        public const int UI = 5, PickerLayer = 8;
        public static readonly Vector3 Z = Vector3.zero;
        /// <summary>
        /// World positions with the camera rig at the origin. The menu sits 1 m left and 2 m ahead
        /// at eye height, the picker and its sub menus 1.5 m straight ahead, and the help menu 0.7
        /// m above eye level. The help placement under the camera uses HelpPos - CamPos = (0, 0.7,
        /// 1.9).
        /// </summary>
        public static readonly Vector3 CamPos = new Vector3(0, 1.6f, 0), MenuPos = new Vector3(-1f, 1.6f, 2f),
            PickerPos = new Vector3(0, 1.6f, 1.5f), HelpPos = new Vector3(0, 2.3f, 1.9f);
        public static readonly Color Grey = new Color(0.5f, 0.5f, 0.5f);

        /// <summary>
        /// Overwrites any earlier entries under the same keys. Scene entries are lambdas that build
        /// only when the scene loads, but the two tutorial prefabs are built right here, once per
        /// call.
        /// </summary>
        public static void Register()
        {
            EngineHost.scenes["intro"] = () => Intro(false);
            EngineHost.scenes["intro_rift"] = () => Intro(true);
            // Six scene names map onto five platform values: OculusGo and samsung3DOF build the
            // same scene, and prototype builds the Gear VR one.
            var paint = new Dictionary<string, P> { ["prototype"] = P.gearVR, ["samsung3DOF"] = P.samsung_3dof, ["OculusGo"] = P.samsung_3dof,
                ["rift"] = P.rift, ["ximmerse"] = P.ximmerse, ["ximmerse_3dof"] = P.ximmerse_3dof };
            foreach (var kv in paint)
            {
                // Copying the value into a local gives each lambda its own platform. Every load
                // calls new PaintScene, so its icon slot counter restarts at zero.
                P p = kv.Value;
                EngineHost.scenes[kv.Key] = () => new PaintScene(p).Build();
            }
            Resources.prefabs["TutorialManager"] = TouchTutorial();
            Resources.prefabs["Sam_3DOF_TutorialManager"] = RemoteTutorial();
        }

        // Helpers
        public static GameObject Obj(string name, GameObject parent, Vector3 localPos, string tag = null, int layer = 0)
        {
            // The parent is set before the local values, so localPos is relative to the parent, or
            // is the world position when parent is null. The layer is always written, so a call
            // without one puts the object on layer 0; the tag keeps its default when none is
            // given.
            var go = new GameObject(name);
            if (parent != null) go.transform.parent = parent.transform;
            go.transform.localPosition = localPos;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            if (tag != null) go.tag = tag;
            go.layer = layer;
            return go;
        }

        /// <summary>
        /// Each call creates a new material, so every Part owns its colour, and changing one part's
        /// material leaves the others alone.
        /// </summary>
        public static Material Mat(string name, Color c) => new Material(Shader.Find("Standard")) { name = name, color = c };
        /// <summary>
        /// The as cast yields null when the loaded asset is missing or is not a Material, which is
        /// why the spiral brush falls back to painters with ??.
        /// </summary>
        public static Material Res(string path) => Resources.Load(path) as Material;
        /// <summary>
        /// Sets sharedMaterial, so objects given the same Material instance, such as everything
        /// drawn with painters, share it.
        /// </summary>
        public static GameObject Rend(GameObject go, Material m) { go.AddComponent<MeshRenderer>().sharedMaterial = m; return go; }
        public static GameObject Part(string name, GameObject parent, Vector3 pos, Color c) => Rend(Obj(name, parent, pos), Mat(name, c));
        /// <summary>
        /// Only the duration is set: the bomb uses 2 seconds, and every other caller uses the 1
        /// second default.
        /// </summary>
        public static ParticleSystem PS(GameObject go, float duration = 1f) { var ps = go.AddComponent<ParticleSystem>(); ps.duration = duration; return ps; }
        public static TextMesh Label(GameObject go, string text) { var t = go.AddComponent<TextMesh>(); t.text = text; return t; }
        public static Text UIText(GameObject go, string text) { var t = go.AddComponent<Text>(); t.text = text; return t; }

        /// <summary>A gaze target: scaled cube with its own material and a box collider, on the UI layer.</summary>
        public static GameObject Item(string name, GameObject parent, Vector3 pos, float size, Color c, string tag = null, int layer = UI)
        {
            // Part goes through Obj without a tag or layer, so the tag is replaced only when one
            // is given, and the layer is overwritten here. The uniform scale replaces Obj's unit
            // scale, so a size of 0.2 gives a 0.2 m cube before the collider is added.
            var go = Part(name, parent, pos, c);
            go.tag = tag ?? go.tag;
            go.layer = layer;
            go.transform.localScale = Vector3.one * size;
            go.AddComponent<BoxCollider>();
            return go;
        }

        // Start screens
        static void Intro(bool rift)
        {
            // Both intro variants get a tagged main camera at eye height; only the non-Rift one
            // gets SceneVariables.
            Obj("Main Camera", null, CamPos, "MainCamera").AddComponent<Camera>();
            if (!rift) Obj("SceneVariables", null, Z).AddComponent<SceneVariables>();
            var go = Obj("IntroManager", null, Z);
            // Info and error text sit 2 m ahead under the manager, at heights 1.6 and 1.3. The
            // error text starts filled in, and both manager types receive the same pair.
            Text info = UIText(Obj("InfoText", go, new Vector3(0, 1.6f, 2)), ""), error = UIText(Obj("ErrorText", go, new Vector3(0, 1.3f, 2)), "NO CONTROLLER FOUND");
            if (rift) { var m = go.AddComponent<IntroManager_For_Rift>(); m.infoText = info; m.errorText = error; }
            else { var m = go.AddComponent<IntroManager>(); m.infoText = info; m.errorText = error; }
        }

        // Resource prefabs: the two tutorials
        static GameObject TouchTutorial()
        {
            // Built while Register runs and handed to MakePrefab; what MakePrefab returns is what
            // Register stores.
            var root = Obj("TutorialManager", null, new Vector3(0, 1.3f, 1.2f));
            var t = root.AddComponent<TutorialManager>();
            t.GearVRModel = Part("TutGearVRModel", root, Z, Grey);
            t.tutorialTextGO = Obj("TutorialText", root, new Vector3(0, 0.3f, 0));
            t.tutorialTextGO.AddComponent<Text>();
            t.GearVR_ImageGO = Part("TutGearVRImage", root, new Vector3(0.4f, 0, 0), Color.white);
            // The assignment inside PS stores the new object in the tutorial's field and then adds
            // a particle system to that same object.
            PS(t.TouchAndHoldParticle = Obj("TouchAndHoldParticle", root, new Vector3(0, -0.1f, 0)));
            PS(t.SlideCursorParticle = Obj("SlideCursorParticle", root, new Vector3(0, -0.1f, 0)));
            return EngineHost.MakePrefab(root);
        }

        static GameObject RemoteTutorial()
        {
            var root = Obj("Sam_3DOF_TutorialManager", null, new Vector3(0, 1.2f, 1f));
            var t = root.AddComponent<Tutorial_Manager>();
            t.controller = Part("TutController", root, Z, Color.black);
            // The trigger and buttons are children of the controller model, so their small offsets
            // are local to it.
            t.trigger = Part("TutTrigger", t.controller, new Vector3(0, -0.02f, 0.05f), Color.black);
            t.okButton = Part("TutOkButton", t.controller, new Vector3(0, 0.02f, 0.03f), Color.black);
            t.backButton = Part("TutBackButton", t.controller, new Vector3(0, 0.02f, -0.01f), Color.black);
            t.menuButton = Part("TutMenuButton", t.controller, new Vector3(0, 0.02f, -0.03f), Color.black);
            t.moveButtons = Part("TutMoveButtons", t.controller, new Vector3(0, 0.03f, 0.03f), Color.black);
            // The move buttons start hidden. The highlight material is a separate green material,
            // not one of the parts' own.
            t.moveButtons.SetActive(false);
            t.highlightMaterial = Mat("TutHighlight", Color.green);
            return EngineHost.MakePrefab(root);
        }
    }

    /// <summary>One paint scene (prototype, samsung3DOF, OculusGo, rift, ximmerse, ximmerse_3dof).</summary>
    class PaintScene
    {
        readonly P p;
        CustomInput ci;
        UI_AudioManager audio;
        GameObject cam, mover, right, left, menu, toolTip, preview, bg, teleport, spiral, stroke;
        Material painters;
        /// <summary>
        /// Next free cell in the icon grid. Icon takes it and advances, so the order of Icon calls
        /// in Build decides each icon's position and colour.
        /// </summary>
        int slot;

        public PaintScene(P platform) { p = platform; }

        static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);

        public void Build()
        {
            // One material shared by the stroke template, both cursor brushes, the global line
            // material and the multiplayer single player material.
            painters = Res("stroke/brushes/paintersBrush");
            // 1 GameSetup: CustomInput wakes first and activates the platform's rig
            var setup = Obj("GameSetup", null, Z, "customInput");
            // This one CustomInput is handed to most interactive scripts below through their
            // customInput fields.
            ci = setup.AddComponent<CustomInput>();
            ci.devPlatform = p;
            setup.AddComponent<VrVisualDebugger>();

            // 2 camera rig
            var rig = Obj("CameraRig", null, Z);
            // The rig starts inactive. Per the note above, CustomInput activates it; the switch
            // hands it to the one prefab field that matches the platform.
            rig.SetActive(false);
            switch (p)
            {
                case P.rift: ci.OVRCameraRig_Prefab = rig; break;
                case P.gearVR: ci.Camera_GearVR_Prefab = rig; break;
                case P.samsung_3dof: ci.Samsung_3DOF_OVRCameraRig_Prefab = rig; break;
                case P.ximmerse: ci.XimmerseCameraRig_Prefab = rig; break;
                // ximmerse_3dof, and any value not listed, takes the default branch.
                default: ci.Ximmmerse_3DOF_CameraRig_Prefab = rig; break;
            }
            // The mover parents the camera and, outside Gear VR, both hand anchors, so moving it
            // moves the whole player.
            mover = Obj("CameraMover", rig, Z, "cameraMover");
            ci.playerGO = mover;
            var fly = mover.AddComponent<Fly>();
            // Fly starts disabled; the Fly icon receives only the rocket model.
            fly.enabled = false;
            fly.RocketCamModel = Part("RocketCamModel", mover, V(0, 1.2f, 0.3f), Color.red);
            PS(fly.RocketFlame = Obj("RocketFlame", mover, V(0, 1f, 0.1f)));
            // CamPos is local to the mover. With rig and mover at the origin, the camera ends up
            // at world (0, 1.6, 0).
            cam = Obj("Main Camera", mover, CamPos, "MainCamera");
            cam.AddComponent<Camera>();
            ci.globalVars = cam.AddComponent<GlobalVariables>();
            ci.globalVars.currentLineMaterial = painters;
            cam.AddComponent<GazeTracker>();
            if (p == P.gearVR) cam.AddComponent<VRMouseLook>();
            // The reticle is a camera child 1 m ahead, so it follows the view; RayColor receives
            // it below.
            var reticle = Part("Reticle", cam, V(0, 0, 1), Color.white);
            // Gear VR points with the head: the right hand sits just below the line of sight
            bool gear = p == P.gearVR;
            // On Gear VR both hands are camera children: the right sits 0.05 below and 0.3 ahead
            // of the eye, the left lower and to the side. Elsewhere both sit 1.1 m high and 0.2 m
            // either side of the mover.
            right = Obj("RightHandAnchor", gear ? cam : mover, gear ? V(0, -0.05f, 0.3f) : V(0.2f, 1.1f, 0.3f), "rightHand");
            left = Obj("LeftHandAnchor", gear ? cam : mover, gear ? V(-0.2f, -0.3f, 0.3f) : V(-0.2f, 1.1f, 0.3f), "leftHand");
            Obj("LeftHandPlayerObject", left, Z, "leftHandPlayerObject");
            if (p == P.rift) { right.AddComponent<OvrAvatarTouchController>(); left.AddComponent<OvrAvatarTouchController>(); }
            // The laser pointer rides on the right hand, so it follows whichever anchor the
            // platform chose.
            var laser = Obj("LaserPointer", right, Z);
            laser.AddComponent<LineRenderer>();
            var ray = laser.AddComponent<RayColor>();
            ray.trackedRightHand = right;
            ray.UI_Reticle_GO_or_LaserPointer = reticle;
            ray.customInput = ci;

            // 3 stroke parents, audio, background, save/load, picker anchor, tooltip
            var mine = Obj("MyStrokes", null, Z, "myStrokesParent");
            Obj("OtherStrokes", null, Z, "strokeParent");
            var au = Obj("UI_Audio", null, Z);
            au.AddComponent<AudioSource>();
            audio = au.AddComponent<UI_AudioManager>();
            audio.uiOpenClose = new AudioClip("uiOpenClose");
            audio.uiSelect = new AudioClip("uiSelect");
            audio.uiHover = new AudioClip("uiHover");
            audio.uiBomb = new AudioClip("uiBomb");
            audio.uiUndo = new AudioClip("uiUndo");
            audio.uiScreenCapture = new AudioClip("uiScreenCapture");
            // Both backgrounds are 100 m cubes around the origin. The light one starts hidden; on
            // Gear VR it is handed to degradeGracefully together with the heavy one.
            bg = Part("Background", null, Z, Color.white);
            bg.transform.localScale = Vector3.one * 100;
            var bgLight = Part("BackgroundLight", null, Z, new Color(0.9f, 0.9f, 0.9f));
            bgLight.transform.localScale = Vector3.one * 100;
            bgLight.SetActive(false);
            var slc = Obj("SaveLoadControl", null, Z).AddComponent<SaveLoadControl>();
            slc.paintStrokesParent = mine;
            slc.BackGroundGO = bg;
            // One empty at the picker position, shared by the picker, clear canvas and save/load
            // menus.
            teleport = Obj("ColorPickerTeleport", null, PickerPos);
            // Tooltip text 0.75 m above the menu centre. The Highlight_and_ToolTipText of every
            // icon writes into this one object.
            toolTip = Obj("ToolTip", null, MenuPos + V(0, 0.75f, 0));
            Label(toolTip, "");
            toolTip.AddComponent<BillBoard>();

            // 4 icon menu: a 6 x 4 grid 0.3 apart, width bar and preview on its left
            menu = Obj("IconMenu", null, MenuPos, null, UI);
            menu.AddComponent<Animator>();
            // The preview is built before any icon because the brush, glow, background and width
            // icons all take it. Part leaves it on layer 0, hence the explicit UI layer.
            preview = Part("BrushPreview", menu, V(-1.1f, 0.75f, 0), Color.white);
            preview.layer = UI;
            preview.transform.localScale = Vector3.one * 0.2f;
            preview.AddComponent<updateColorOnEnable>();
            ray.UIPreviewGO = preview;
            // Icons take slots in call order, so these four fill cells 0 to 3 of the top row.
            Icon<Activate_Line_Mode>("LineModeIcon", "Line Mode");
            Icon<Activate_FreePaint_Mode>("FreePaintIcon", "Free Paint");
            Icon<Activate_MoveCursor_Mode>("MoveCursorIcon", "Move Brush");
            Icon<Activate_MovePlayer_Mode>("MovePlayerIcon", "Move Player");
            // Slot 4; it starts as the selected brush.
            BrushIcon("PaintersBrushIcon", "Painter's Brush", true, painters).GetComponent<Highlight_and_ToolTipText>().isSelected = true;
            BrushIcon("RepeatBrushIcon", "Dotted Brush", false, Res("stroke/brushes/dottedBrush"));
            var glow = Icon<toggleGlow>("GlowIcon", "Glow");
            glow.UIPreviewGO = preview;
            glow.customInput = ci;
            var undo = Icon<UndoLine>("UndoIcon", "Undo");
            undo.ui_Audio = audio;
            undo.customInput = ci;
            Icon<EnableFlyMode>("FlyIcon", "Fly", "flyMode").camRocket = fly.RocketCamModel;
            // Despite its name, the list collects the load icons. They receive the clear canvas
            // script at step 6, once it exists.
            var saves = new List<LoadIcon>();
            for (int i = 1; i <= 3; i++)
            {
                var s = Icon<SaveIcon>("SaveIcon" + i, "Save " + i);
                s.saveSlotNumber = i; s.saveLoadControl = slc; s.audioManager = audio; s.customInput = ci;
                // Local -0.6 on z, scaled by the icon's 0.2, puts the label 0.12 m nearer the
                // camera than the icon.
                Label(Obj("SaveLabel" + i, s.gameObject, V(0, 0, -0.6f)), "SAVE " + i);
            }
            for (int i = 1; i <= 3; i++)
            {
                var l = Icon<LoadIcon>("LoadIcon" + i, "Load " + i);
                l.loadSlotNumber = i; l.saveLoadControl = slc; l.audioManager = audio; l.customInput = ci;
                Label(Obj("LoadLabel" + i, l.gameObject, V(0, 0, -0.6f)), "LOAD " + i);
                saves.Add(l);
            }
            var saveMenu = Icon<SaveMenu>("SaveMenuIcon", "Save Menu");
            saveMenu.UI_ROTATOR_GO = menu;
            saveMenu.customInput = ci;
            var capture = Icon<ScreenCapture_FacePaint>("CaptureIcon", "Screen Capture");
            capture.customInput = ci;
            var back = Icon<Set_BackGround_Color>("BackgroundIcon", "Background Colour");
            back.BackGroundGO = bg; back.brushPreviewGO = preview; back.customInput = ci;
            Icon<Exit_App>("ExitIcon", "Exit").customInput = ci;
            Icon<Facebook_LiveStream>("LiveStreamIcon", "Live Stream").customInput = ci;
            // The width bar takes slot 20, the last of 21 used. It is then moved off the grid into
            // the preview's column and rescaled to a 0.1 by 1 bar, replacing Item's uniform 0.2.
            var width = Icon<brushWidth>("WidthBar", "Brush Width");
            width.transform.localPosition = V(-1.1f, 0, 0);
            width.transform.localScale = V(0.1f, 1, 0.1f);
            width.customInput = ci;
            width.brushPreview_GO = preview;

            // 5 colour picker: swatches 4 x 2, gear top right, texture on the right
            var picker = Obj("ColorPicker", null, PickerPos, null, UI);
            picker.AddComponent<Animator>();
            var cpu = picker.AddComponent<ColorPickerUI>();
            cpu.xRay = Shader.Find("Custom/XRay");
            cpu.ColorPickerTeleport = teleport;
            for (int i = 0; i < 8; i++)
            {
                // Columns fall at x = -0.45, -0.15, 0.15 and 0.45 from i % 4. Swatches 0-3 form
                // the row at 0.15 and 4-7 the row at -0.15; each is tagged color and starts grey.
                var sw = Item("Swatch" + i, picker, V(-0.45f + 0.3f * (i % 4), i < 4 ? 0.15f : -0.15f, 0), 0.2f, Grey, "color");
                PS(sw);
                sw.AddComponent<ChangeColor>();
            }
            var gearIcon = Item("SettingsGear", picker, V(0.45f, 0.45f, 0), 0.2f, Grey);
            PS(gearIcon);
            var settings = gearIcon.AddComponent<SettingsGear>();
            // 9 pixels wide, so the texture's centre falls inside one pixel (cyan)
            Color[] cols = { Color.red, new Color(1, 0.5f, 0), Color.yellow, Color.green, new Color(0, 1, 1), Color.blue, new Color(0.5f, 0, 1), new Color(1, 0, 1), Color.white };
            // A single row of pixels: SetPixel fills column i with cols[i], and Apply uploads the
            // changes before the material uses the texture.
            var tex = new Texture2D(cols.Length, 1);
            for (int i = 0; i < cols.Length; i++) tex.SetPixel(i, 0, cols[i]);
            tex.Apply();
            var texMat = Mat("PickerTexture", Color.white);
            texMat.mainTexture = tex;
            // Only this quad is on PickerLayer. It sits 0.9 m right of the picker centre and gets
            // a MeshCollider instead of Item's box.
            var pt = Rend(Obj("PickerTexture", picker, V(0.9f, 0, 0), null, PickerLayer), texMat);
            pt.transform.localScale = V(0.4f, 0.4f, 1);
            pt.AddComponent<MeshCollider>();

            // 6 clear canvas, save/load slot A and help menus
            var clear = Obj("ClearCanvasMenu", null, PickerPos, null, UI);
            clear.AddComponent<ClearCanvasUI>().ColorPickerTeleport = teleport;
            settings.ClearCanvasGO = clear;
            var bomb = Item("Bomb", clear, V(-0.3f, 0, 0), 0.25f, Color.black);
            PS(bomb, 2);
            var dcc = bomb.AddComponent<DoClearCanvas>();
            dcc.wickParticles = PS(Obj("Wick", bomb, V(0, 0.6f, 0)));
            dcc.ui_Audio = audio; dcc.customInput = ci; dcc.BackGroundGO = bg;
            // The load icons built at step 4 get the clear script only now, since it did not exist
            // before.
            foreach (var l in saves) l.doClearCanvas = dcc;
            var dont = Item("DontClear", clear, V(0.3f, 0, 0), 0.25f, Grey);
            PS(dont);
            // Part gave the button its own material, and that material is handed to
            // DontClearCanvas.
            dont.AddComponent<DontClearCanvas>().thisMaterial = dont.GetComponent<MeshRenderer>().sharedMaterial;
            var slMenu = Obj("SaveLoadMenu", null, PickerPos, null, UI);
            var slui = slMenu.AddComponent<SaveLoadUI>();
            slui.ColorPickerTeleport = teleport;
            saveMenu.saveLoadUI = slui;
            // The A slots sit 0.35 m below the menu centre, 0.3 m either side.
            var slotA = Item("SaveSlotA", slMenu, V(-0.3f, -0.35f, 0), 0.25f, Color.green);
            PS(slotA);
            slotA.AddComponent<SaveSlotA>();
            var loadA = Item("LoadSlotA", slMenu, V(0.3f, -0.35f, 0), 0.25f, Color.blue);
            PS(loadA);
            loadA.AddComponent<LoadSlotA>();
            var help = Obj("HelpSubMenu", null, HelpPos, null, UI);
            var modal = help.AddComponent<Modal_UI_Setup>();
            modal.MainUI_GO = menu;
            // The placement is a camera child at (0, 0.7, 1.9). That puts it at HelpPos while the
            // camera is in its start pose, and it keeps that offset as the head turns.
            modal.SubMenuPlacement_GO = Obj("HelpPlacement", cam, HelpPos - CamPos);
            Label(Obj("HelpText", help, V(0, 0.2f, 0)), "LOOK AT AN ICON TO USE IT");
            Item("CloseIcon", help, Z, 0.2f, Color.red).AddComponent<Close_UI>().customInput = ci;

            // 7 screen capture and splash
            var sc = Obj("ScreenCapture", null, V(0, 1.6f, 1f));
            var tool = sc.AddComponent<ScreenCapture_Tool>();
            Label(Obj("CountDownText", sc, V(0, 0, 0.5f)), "");
            tool.countDownBackground = Part("CountDownBackground", sc, V(0, 0, 0.55f), Color.black);
            tool.screenShotCamGO = Obj("ScreenShotCam", sc, Z);
            var shot = tool.screenShotCamGO.AddComponent<Camera>();
            shot.backgroundColor = new Color(0.2f, 0.4f, 0.8f);
            // A 64 x 32 render texture with a 24-bit depth buffer serves as both the shot camera's
            // target and the tool's texture field.
            shot.targetTexture = tool.myRenderTexture = new RenderTexture(64, 32, 24);
            tool.mainUiGO = menu;
            tool.ui_Audio = audio;
            capture.screenCap_GO = sc;
            var splash = Part("Splash", null, V(0, 1.6f, 1.2f), Color.white);
            // Registers an animator event under playSplashOutro, with the value 1 and the handler
            // name disableLogo.
            splash.AddComponent<Animator>().events["playSplashOutro"] = new KeyValuePair<float, string>(1f, "disableLogo");
            splash.AddComponent<Splash>().customInput = ci;

            // 8 prefabs, multiplayer, spiral brush
            spiral = Obj("SpiralBrush", null, Z);
            spiral.SetActive(false);
            // The stroke template is built before any Brush, since each brush's paintStrokeGO
            // points to it. Strokes use painters and a 0.01 minimum distance.
            stroke = Obj("PaintStroke", null, Z);
            stroke.AddComponent<MeshFilter>();
            Rend(stroke, painters).AddComponent<paintStroke>().minDistance = 0.01f;
            EngineHost.MakePrefab(stroke);
            // The local cursor gets an empty name prefix and a swap icon. Its prefab goes to both
            // managers as the single player object.
            var cursor = EngineHost.MakePrefab(Brush("Cursor", null, "", true));
            var net = Brush("NetworkCursor", null, "Net", true);
            net.AddComponent<cursorNetworkStuff>().currentMaterial = painters;
            var label = net.AddComponent<playerNameLabel>();
            label.playerNameGO = Obj("PlayerName", net, V(0, 0.2f, 0));
            Label(label.playerNameGO, "");
            label.playerNameGO.AddComponent<BillBoard>();
            label.playerImageGO = Part("PlayerImage", net, V(0, 0.35f, 0), Color.white);
            label.secondPlayerMaterial = Mat("secondPlayer", new Color(1, 0.5f, 0));
            EngineHost.MakePrefab(net);
            // The spiral cursor lives under the inactive spiral holder and has no swap icon. It
            // draws with the spiral material, or with painters when that resource is missing.
            Brush("SpiralCursor", spiral, "Spiral", false).GetComponent<BrushScript>().strokeMaterial = Res("stroke/brushes/spiralBrush") ?? painters;
            var mm = Obj("MultiplayerManager", null, Z).AddComponent<MultiplayerManager>();
            mm.singlePlayer = cursor;
            mm.singlePlayerMaterial = painters;
            Label(Obj("InfoText", mm.gameObject, V(0, 2.2f, 2f)), "");
            // The profile picture sits 0.95 m above the menu, 0.2 m above the tooltip.
            Part("ProfilePicture", null, MenuPos + V(0, 0.95f, 0), Color.white).AddComponent<ProfileImage>();
            var nm = Obj("NetworkManager", null, Z).AddComponent<NetManagerOverrides>();
            nm.singlePlayerGO = cursor;
            nm.playerPrefab = net;

            // 9 QA key scripts
            var qa = Obj("QA", null, Z);
            qa.AddComponent<clearCanvas_QA_Tests>().doClearCanvasScript = dcc;
            qa.AddComponent<save_load_QA_Tests>();
            qa.AddComponent<brushSwapTests>();
            var qaMover = Obj("QA_Mover", null, Z);
            qaMover.AddComponent<testMovement>();
            qaMover.AddComponent<moveYourselfTest>();

            // the platform's input scripts
            switch (p)
            {
                case P.gearVR:
                    // UI_Controller sits under the right hand, which on Gear VR is a camera child.
                    Controller("UI_Controller", right).AddComponent<UI_Controller>().IconUI_Prefab = menu;
                    Obj("BackButton", null, Z).AddComponent<backButtonGearVR>();
                    var perf = Obj("Performance", null, Z);
                    perf.AddComponent<CPU_GPU_Balance>();
                    var dg = perf.AddComponent<degradeGracefully>();
                    dg.heavyBackground = bg; dg.preformantBackground = bgLight; dg.glowIconGO = glow.gameObject;
                    var fps = Obj("FPSCounter", null, V(0.4f, 1.3f, 1f));
                    fps.AddComponent<OurFPSCounter>().fpsText = UIText(fps, "");
                    break;
                case P.samsung_3dof:
                    Menu3DOF<UI_Controller_3DOF>("UI_Controller_3DOF", right);
                    Obj("TouchInput3DOF", null, Z).AddComponent<Samsung_3DOF_TouchInput>().customInput = ci;
                    Obj("HandednessManager", null, Z).AddComponent<Samsung_3dof_handedness_manager>();
                    Obj("BackButton", null, Z).AddComponent<backButtonGearVR>();
                    break;
                case P.rift:
                    // Rift puts the menu controller on the left hand; the other 3DOF platforms use
                    // the right.
                    Menu3DOF<UI_Controller_Rift>("UI_Controller_Rift", left);
                    menu.AddComponent<UI_Setup>();
                    break;
                case P.ximmerse:
                    Obj("TouchPadInput", null, Z).AddComponent<TouchPadInput>();
                    Obj("Undo6dof", null, Z).AddComponent<Undo_6dof_Controller>().undoLine = undo;
                    menu.AddComponent<UI_Setup>();
                    break;
                case P.ximmerse_3dof:
                    Obj("TouchPadInput", null, Z).AddComponent<TouchPadInput>();
                    Menu3DOF<UI_Controller_3DOF>("UI_Controller_3DOF", right);
                    menu.AddComponent<UI_Setup>();
                    break;
            }
        }

        /// <summary>A menu icon in the next grid slot, with highlight, tooltip and its handler.</summary>
        T Icon<T>(string name, string tip, string tag = null) where T : Component
        {
            // Cell i maps to column i % 6 and row i / 6. For example, slot 9 (Save 1) lands at x =
            // -0.75 + 0.9 = 0.15 and y = 0.45 - 0.3 = 0.15. Green rises by 0.03 per slot, from 0.3
            // at slot 0 to 0.9 at slot 20.
            int i = slot++;
            var go = Item(name, menu, V(-0.75f + 0.3f * (i % 6), 0.45f - 0.3f * (i / 6), 0), 0.2f, new Color(0.2f, 0.3f + 0.03f * i, 0.9f), tag);
            go.AddComponent<Animator>();
            var h = go.AddComponent<Highlight_and_ToolTipText>();
            h.toolTipText = tip; h.ToolTipTextGO = toolTip; h.customInput = ci; h.ui_Audio = audio;
            // The handler is added after the animator and highlight script, and is returned so the
            // caller can fill its fields.
            return go.AddComponent<T>();
        }

        ChangeBrushTexture BrushIcon(string name, string tip, bool stretch, Material m)
        {
            // Brush icons are tagged brushIcon, unlike the other icons.
            var b = Icon<ChangeBrushTexture>(name, tip, "brushIcon");
            b.stretchTexture = stretch; b.brushTextureMaterial = m; b.UIPreviewGO = preview; b.customInput = ci;
            return b;
        }

        /// <summary>The object the menu is placed at: under a hand, at the menu's start position.</summary>
        GameObject Controller(string name, GameObject hand)
        {
            // The world position is set after parenting, so the object sits at the menu start
            // position whatever the hand's pose at build time.
            var go = Obj(name, hand, Z);
            go.transform.position = MenuPos;
            return go;
        }

        /// <summary>3DOF and Rift menu toggle with the controller's hint labels.</summary>
        void Menu3DOF<T>(string name, GameObject hand) where T : Component
        {
            // dynamic lets one method fill the same fields on UI_Controller_3DOF and
            // UI_Controller_Rift. The names bind at run time, so a field missing on either type
            // throws while the scene is built, not at compile time.
            dynamic c = Controller(name, hand).AddComponent<T>();
            c.UI_Prefab = menu; c.customInput = ci; c.ui_Audio = audio; c.player_Pos_GearVR_3DOF = right;
            // The hint labels stack above the hand at 0.06, 0.09 and 0.12 m.
            c.okLabel = LabelObj("OkLabel", hand, 0.06f, "OK");
            c.forwardLabel = LabelObj("ForwardLabel", hand, 0.09f, "FORWARD");
            c.moveCursorUpDown = LabelObj("MoveCursorLabel", hand, 0.12f, "MOVE BRUSH");
        }

        static GameObject LabelObj(string name, GameObject parent, float y, string text)
        {
            var go = Obj(name, parent, V(0, y, 0));
            Label(go, text);
            return go;
        }

        /// <summary>A brush: renderer, audio, BrushScript, nozzle, model, tip and (optionally) the swap icon.</summary>
        GameObject Brush(string name, GameObject parent, string pre, bool swap)
        {
            // Every brush is tagged cursor and rendered with painters, and its strokes come from
            // the shared stroke template.
            var go = Rend(Obj(name, parent, Z, "cursor"), painters);
            go.AddComponent<AudioSource>();
            var bs = go.AddComponent<BrushScript>();
            bs.paintStrokeGO = stroke; bs.strokeMaterial = painters;
            // Width starts at 0.05, inside the 0.01 to 0.1 range.
            bs.minWidth = 0.01f; bs.maxWidth = 0.1f; bs.width = 0.05f;
            // The nozzle and tip sit 0.05 ahead. The pre prefix keeps nozzle and model names apart
            // between brushes, while the BrushTip names repeat.
            bs.nozzle = Obj(pre + "Nozzle", go, V(0, 0, 0.05f));
            bs.brushModel = Part(pre + "BrushModel", go, Z, Grey);
            bs.brushModel.tag = "brush";
            Part("BrushTip", go, V(0, 0, 0.05f), Color.white);
            Part("BrushTipModel", go, V(0, 0, 0.04f), Color.white);
            if (swap)
            {
                // The swap icon is a 0.05 magenta Item on layer 0, not UI, placed 0.12 above and
                // 0.1 ahead of the brush. Its ChangeBrush gets this brush and the spiral holder.
                var icon = Item(pre + "BrushSwapIcon", go, V(0, 0.12f, 0.1f), 0.05f, new Color(1, 0, 1), null, 0);
                PS(icon);
                var cb = icon.AddComponent<ChangeBrush>();
                cb.defaultBrush = go; cb.spiralBrush = spiral;
            }
            return go;
        }
    }
}
