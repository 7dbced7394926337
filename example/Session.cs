/*
 * Runs the game headlessly for one session. Start clears the engine host and the game's statics,
 * reads option pairs into device, product, app, user and room settings, and roots the persistent
 * path under the data folder. It then registers the scenes and loads the one named. Each input
 * line then becomes one frame, a run of idle frames, or nothing: Line parses tokens into a Held
 * snapshot, and Frame aims the camera and right hand, pushes the snapshot into the three input
 * hosts and steps the engine. Aim targets, hand position and connected controllers persist across
 * lines.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Oculus.Platform;
using Oculus.Platform.Models;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Ximmerse.InputSystem;

namespace Example
{
    /// <summary>A typed input line or an option the host cannot use.</summary>
    public class InputError : Exception
    {
        public InputError(string message) : base(message) { }
    }

    /// <summary>
    /// One run of the app: applies the options, loads a scene, turns input lines into frames and
    /// prints what the scene holds.
    /// </summary>
    public class Session
    {
        /// <summary>
        /// Absolute once Start returns; Dump lists files relative to it.
        /// </summary>
        public string dataDir;
        /// <summary>
        /// Object names set by look and handlook tokens. They stay in force for every later frame
        /// until replaced.
        /// </summary>
        string look, handLook;
        /// <summary>
        /// World position for the right hand, written again in every frame once a hand token has
        /// been seen.
        /// </summary>
        Vector3? hand;
        /// <summary>
        /// Controller names reported as connected, kept across lines until an ovr:connected token
        /// changes them.
        /// </summary>
        string[] connected = new string[0];
        /// <summary>
        /// Input tokens use names without spaces; this table maps them to the engine's axis names.
        /// </summary>
        static readonly Dictionary<string, string> AxisNames = new Dictionary<string, string>
            { ["MouseX"] = "Mouse X", ["MouseY"] = "Mouse Y", ["Horizontal"] = "Horizontal", ["Vertical"] = "Vertical" };

        public static Session Start(string scene, params string[] options)
        {
            // Reset comes first, so registration and the scene load start from an empty host.
            EngineHost.Reset();
            // A new app run: the game's statics start empty.
            BrushScript.currentStroke = null;
            CustomInput.customInput = null;
            GlobalVariables.globalVars = null;
            GlobalVariables.colorPicked = false;
            SaveLoadControl.control = null;
            Samsung_3dof_handedness_manager.playerAKACursorGO = null;
            SystemInfo.deviceModel = "Desktop";
            OVRPlugin.productName = "Headset";
            OVRManager.quitDialogsOpened = 0;
            HostSettings.appId = "";
            HostSettings.user = null;
            HostSettings.roomId = 0;
            HostSettings.roomUsers = new List<User>();

            // Defaults to a game-data folder in the system temp directory unless --data is given.
            var s = new Session { dataDir = Path.Combine(Path.GetTempPath(), "game-data") };
            string room = null;
            // Options come in name and value pairs: a trailing name with no value throws, and a
            // repeated option keeps its last value. --room is only stored here and parsed after
            // the loop, so --user may come before or after it.
            for (int i = 0; i < options.Length; i++)
            {
                string o = options[i];
                if (i + 1 >= options.Length) throw new InputError("missing value for " + o);
                string v = options[++i];
                switch (o)
                {
                    case "--data": s.dataDir = v; break;
                    case "--device": SystemInfo.deviceModel = v; break;
                    case "--product": OVRPlugin.productName = v; break;
                    case "--app-id": HostSettings.appId = v; break;
                    case "--room": room = v; break;
                    case "--user":
                        // Split into at most three parts, so an image URL keeps its colons:
                        // 7:ann:img:x gives ID 7, name ann and image img:x. The image may be left
                        // off.
                        string[] u = v.Split(':', 3);
                        if (u.Length < 2 || !ulong.TryParse(u[0], out ulong id)) throw new InputError("--user wants ID:NAME:IMAGEURL, got " + v);
                        HostSettings.user = new User(id, u[1], u.Length > 2 ? u[2] : "");
                        break;
                    default: throw new InputError("unknown option " + o);
                }
            }
            if (room != null)
            {
                string[] r = room.Split(':', 2);
                // The part after the first colon lists the roommates: 5:ann=pic,bob gives room 5
                // with ann (image pic) and bob (no image). Empty entries are dropped.
                if (r.Length < 2 || !ulong.TryParse(r[0], out ulong roomId)) throw new InputError("--room wants ROOMID:NAME[=IMAGEURL],NAME, got " + room);
                HostSettings.roomId = roomId;
                User me = HostSettings.user;
                foreach (string mate in r[1].Split(',', StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] n = mate.Split('=', 2);
                    // A roommate whose name equals the user's OculusID reuses the user's ID and
                    // image, ignoring any image given. Everyone else gets an ID hashed from the
                    // name.
                    HostSettings.roomUsers.Add(me != null && me.OculusID == n[0] ? new User(me.ID, n[0], me.ImageURL) : new User(NameId(n[0]), n[0], n.Length > 1 ? n[1] : ""));
                }
            }
            s.dataDir = Path.GetFullPath(s.dataDir);
            // Saves go under an Android-style folder inside the data folder, so Dump shows them.
            Application.persistentDataPath = Path.Combine(s.dataDir, "Android", "data", "com.example.game", "files");
            Directory.CreateDirectory(Application.persistentDataPath);

            Scenes.Register();
            if (!EngineHost.scenes.ContainsKey(scene))
                throw new InputError("unknown scene " + scene + " (scenes: " + string.Join(", ", EngineHost.scenes.Keys) + ")");
            // Two idle frames reach both controller hosts before the load, so no held input from
            // an earlier session reaches the new scene.
            for (int i = 0; i < 2; i++)
            {
                OVRInput.SetFrame(null, null, Vector2.zero, null);
                ControllerInputManager.SetFrame(null, 0, 0, Vector2.zero);
            }
            EngineHost.LoadScene(scene);
            return s;
        }

        /// <summary>A stable user ID for a roommate known only by name (FNV-1a).</summary>
        static ulong NameId(string name)
        {
            // The multiply wraps modulo 2^64 in the default unchecked context, and equal names
            // always give equal IDs.
            ulong h = 14695981039346656037;
            foreach (char c in name) h = (h ^ c) * 1099511628211;
            return h;
        }

        /// <summary>Scene object by name (active or not); an active one wins when names repeat.</summary>
        public static GameObject Find(string name)
        {
            // Remembers the first inactive match but returns at once on an active one, so a later
            // active match still wins. Returns null when no object has the name.
            GameObject first = null;
            foreach (GameObject g in EngineHost.sceneObjects)
            {
                if (g.name != name) continue;
                if (g.activeInHierarchy) return g;
                first = first ?? g;
            }
            return first;
        }

        public void Run(params string[] lines)
        {
            // A null line counts as empty, and so plays one idle frame.
            foreach (string line in lines) Line(line ?? "");
        }

        /// <summary>What the host holds in one frame.</summary>
        class Held
        {
            /// <summary>
            /// A fresh Held is made for each frame, so nothing stays held into the next frame
            /// unless the next line names it again.
            /// </summary>
            public List<KeyCode> keys = new List<KeyCode>();
            public bool mouse;
            public Dictionary<string, float> axes = new Dictionary<string, float>(), ovrAxes = new Dictionary<string, float>();
            public List<string> ovr = new List<string>(), x = new List<string>();
            public float xTrigger, xLeft;
            public Vector2 pad, touch;
        }

        // Input lines: one line is one frame
        void Line(string line)
        {
            string t = line.Trim();
            // Comment lines are dropped without playing a frame.
            if (t.StartsWith("#")) return;
            var h = new Held();
            // input starts true for a blank line, so an empty line plays one idle frame. Any token
            // other than dump also sets it, so a line holding only dump prints without stepping.
            bool dump = false, input = t.Length == 0;
            int wait = -1;
            foreach (string tok in t.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                // Tokens read kind:name=value. For example, ovr:touchpad=0.5,-1 gives k ovr, v
                // touchpad and val 0.5,-1. Without a colon v is empty, and without = val stays
                // null.
                int c = tok.IndexOf(':'), e;
                string k = c < 0 ? tok : tok.Substring(0, c), v = c < 0 ? "" : tok.Substring(c + 1), val = null;
                if ((e = v.IndexOf('=')) >= 0) { val = v.Substring(e + 1); v = v.Substring(0, e); }
                input |= k != "dump";
                switch (k)
                {
                    // Key names match KeyCode members, ignoring case.
                    case "key": h.keys.Add(Enum.TryParse(v, true, out KeyCode key) ? key : throw new InputError("unknown key " + v)); break;
                    case "mouse": h.mouse = true; break;
                    // A missing =value reaches F as null and throws.
                    case "axis": h.axes[AxisNames.TryGetValue(v, out string a) ? a : throw new InputError("unknown axis " + v)] = F(val, tok); break;
                    case "ovr":
                        // connected takes a comma list; none, or no value at all, means no
                        // controller is connected.
                        if (v == "touchpad") h.pad = V2(val, tok);
                        else if (v == "connected") connected = val == "none" ? new string[0] : (val ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
                        else if (val != null) h.ovrAxes[v] = F(val, tok);
                        else h.ovr.Add(v);
                        break;
                    case "x":
                        if (v == "click" || v == "app") h.x.Add(v);
                        else if (v == "trigger") h.xTrigger = F(val, tok);
                        else if (v == "ltrigger") h.xLeft = F(val, tok);
                        else if (v == "touch") h.touch = V2(val, tok);
                        else throw new InputError("unknown input " + tok);
                        break;
                    // The name must exist at parse time; the aim is then applied afresh in every
                    // later frame.
                    case "look": look = Known(v); break;
                    case "handlook": handLook = Known(v); break;
                    case "hand": float[] p = Floats(v, 3, tok); hand = new Vector3(p[0], p[1], p[2]); break;
                    // Seconds at 60 frames per second, rounded, so wait:0.5 plays 30 idle frames.
                    // The line's held input is then dropped, though look, hand, connected and
                    // disconnect still take effect. wait:0 plays no frame at all.
                    case "wait": wait = (int)Math.Round(F(v, tok) * 60); break;
                    // Takes effect during parsing, before this line's frames run.
                    case "disconnect": NetworkManager.HostDisconnect(); break;
                    case "dump": dump = true; break;
                    default: throw new InputError("unknown input " + tok);
                }
            }
            for (int i = 0; i < wait; i++) Frame(new Held());
            if (wait < 0 && input) Frame(h);
            // Printed after the frames, so it shows their result.
            if (dump) Console.Write(Dump());
        }

        void Frame(Held h)
        {
            // Aiming runs before the input push, so a look target moved by the last frame is
            // tracked from its new place.
            if (look != null && Camera.main != null) Aim(Camera.main.transform, look);
            GameObject r = GameObject.FindGameObjectWithTag("rightHand");
            // The position is written before handlook aims, so the aim starts from the new
            // position.
            if (r != null && hand.HasValue) r.transform.position = hand.Value;
            if (r != null && handLook != null) Aim(r.transform, handLook);
            Input.SetFrame(h.keys, h.mouse, h.axes);
            OVRInput.SetFrame(h.ovr, h.ovrAxes, h.pad, connected);
            ControllerInputManager.SetFrame(h.x, h.xTrigger, h.xLeft, h.touch);
            EngineHost.Frame();
        }

        static void Aim(Transform t, string name)
        {
            GameObject target = Find(name);
            if (target == null) return;
            Vector3 d = target.transform.position - t.position;
            // A target at the same spot gives no direction, so the rotation is left as it is.
            if (d.sqrMagnitude > 1e-10f) t.rotation = Quaternion.LookRotation(d);
        }

        static string Known(string name) => Find(name) != null ? name : throw new InputError("no object named " + name);

        /// <summary>
        /// Parses with the invariant culture: 1.5 parses, while 1,5 and a null string throw.
        /// </summary>
        static float F(string s, string tok) =>
            float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : throw new InputError("bad number in " + tok);

        static float[] Floats(string s, int n, string tok)
        {
            // A null string becomes one empty part, so it fails any count above one.
            string[] parts = (s ?? "").Split(',');
            if (parts.Length != n) throw new InputError("want " + n + " numbers in " + tok);
            return parts.Select(x => F(x, tok)).ToArray();
        }

        static Vector2 V2(string s, string tok) { float[] f = Floats(s, 2, tok); return new Vector2(f[0], f[1]); }

        // Dump: active objects by hierarchy, then the files under the data folder
        public string Dump()
        {
            var sb = new StringBuilder();
            // ToArray copies the list before the walk. Only root objects start a walk; children
            // follow through their transforms.
            foreach (GameObject g in EngineHost.sceneObjects.ToArray())
                if (g.transform.parent == null) Write(sb, g, 0);
            // Files are sorted ordinally and printed with forward slashes and byte sizes, so the
            // output reads the same on every system.
            if (Directory.Exists(dataDir))
                foreach (string f in Directory.EnumerateFiles(dataDir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                    sb.Append("file ").Append(Path.GetRelativePath(dataDir, f).Replace('\\', '/')).Append(' ').Append(new FileInfo(f).Length).Append('\n');
            return sb.ToString();
        }

        static void Write(StringBuilder sb, GameObject go, int depth)
        {
            // An inactive object is skipped together with its whole subtree, even when its
            // children are themselves active.
            if (!go.activeSelf) return;
            sb.Append(' ', depth * 2).Append(go.name);
            if (go.tag != "Untagged") sb.Append(" [").Append(go.tag).Append(']');
            sb.Append(' ').Append(V(go.transform.position));
            foreach (Component c in go.GetComponents<Component>())
            {
                string s = Describe(c);
                if (s != null) sb.Append(" | ").Append(s);
            }
            sb.Append('\n');
            foreach (Transform child in go.transform) Write(sb, child.gameObject, depth + 1);
        }

        static string Describe(Component c)
        {
            // Behaviours, renderers and colliders report their enabled flag; every other component
            // counts as on.
            bool on = c is Behaviour b ? b.enabled : c is Renderer r ? r.enabled : !(c is Collider k) || k.enabled;
            string off = on ? "" : " enabled=false", type = c.GetType().Name;
            switch (c)
            {
                case LineRenderer line:
                    // Only the first two points are printed, and only while the line is enabled.
                    return type + off + (on ? " " + V(line.positions[0]) + " -> " + V(line.positions[1]) : "");
                case Renderer rend:
                    Material m = rend.sharedMaterial;
                    return type + " " + (m == null ? "none" : m.name + " " + C(m.color)) + off;
                case MeshFilter mf:
                    Mesh mesh = mf.mesh;
                    // Listed whether or not the filter has a mesh, with vertex and index counts.
                    return mesh == null ? "mesh none" : "mesh " + mesh.vertices.Length + " vertices " + mesh.triangles.Length + " indices";
                case TextMesh tm: return "TextMesh " + Q(tm.text);
                case Text tx: return "Text " + Q(tx.text) + off;
                // Particle systems appear only while playing.
                case ParticleSystem ps: return ps.isPlaying ? "ParticleSystem playing" : null;
                // Audio sources appear while playing or when disabled.
                case AudioSource au: return au.isPlaying ? "AudioSource playing" + off : (on ? null : type + off);
                case Animator an:
                    var parts = new List<string>();
                    if (an.triggers.Count > 0) parts.Add("triggers=" + string.Join(",", an.triggers));
                    if (an.bools.Count > 0) parts.Add("bools=" + string.Join(",", an.bools.Select(kv => kv.Key + ":" + kv.Value.ToString().ToLowerInvariant())));
                    // An enabled animator with no triggers or bools is left out.
                    return parts.Count == 0 && on ? null : type + " " + string.Join(" ", parts) + off;
            }
            // Any other component is printed only when disabled, as its type name plus
            // enabled=false.
            return on ? null : type + off;
        }

        static string N(float f)
        {
            // Rounds to two places and folds negative zero: -0.001 rounds to -0 and prints 0.00,
            // not -0.00.
            double r = Math.Round(f, 2);
            return (r == 0 ? 0 : r).ToString("0.00", CultureInfo.InvariantCulture);
        }

        static string V(Vector3 v) => "(" + N(v.x) + ", " + N(v.y) + ", " + N(v.z) + ")";
        static string C(Color c) => "(" + N(c.r) + ", " + N(c.g) + ", " + N(c.b) + ", " + N(c.a) + ")";
        /// <summary>
        /// Null prints as an empty quoted string, and only newlines are escaped.
        /// </summary>
        static string Q(string s) => "\"" + (s ?? "").Replace("\n", "\\n") + "\"";
    }
}
