/*
 * Drives the game from text commands. Boot wires engine output into a buffer, registers the scenes
 * and loads the menu. Execute parses one line and turns it into button clicks, text entry, drags,
 * touches, keys or joystick moves, most followed by an Engine.Step. Show prints the active
 * canvases as a tree. Print collects every line for TakeOutput to drain, so Boot must run before
 * any Execute or Show.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Unity's part and no more: starts scene 0, runs frames, turns typed commands into input and prints what
    /// the screen shows. Settings: UNITY_PLAYERPREFS (save file, default PlayerPrefs.json), UNITY_SYSTEM_LANGUAGE
    /// (default English), TIME_SERVER_URL (default: the stand-in time server started here).
    /// </summary>
    public static class GameHost
    {
        /// <summary>
        /// Guards the one-time wiring, so a later Boot only reloads PlayerPrefs and loads the menu
        /// again.
        /// </summary>
        static bool booted;
        /// <summary>Every line printed since the last call to TakeOutput (tests read it).</summary>
        static readonly StringBuilder output = new StringBuilder();
        /// <summary>
        /// When false, lines still collect for TakeOutput but are not written to the console.
        /// </summary>
        public static bool Echo = true;

        public static void Boot()
        {
            if (!booted)
            {
                booted = true;
                Engine.Output = Print;
                // Subscribing DOTween.ManualUpdate to Engine.LateFrame drives tweens from the
                // engine's frames.
                Engine.LateFrame += DG.Tweening.DOTween.ManualUpdate;
                // The ?? means TimeServerHost.Start is only called when TIME_SERVER_URL is unset.
                Scenes.TimeUrl = Environment.GetEnvironmentVariable("TIME_SERVER_URL") ?? TimeServerHost.Start();
                Application.ReachabilityProbe = Answers;
                Scenes.Register();
            }
            // These two run on every Boot, not only the first, so a second Boot starts over at the
            // menu.
            PlayerPrefs.Reload();
            Engine.LoadSceneNow(Scenes.Menu);
        }

        public static void Shutdown()
        {
            Engine.Quit();
        }

        static void Print(string line)
        {
            // Takes the same lock as TakeOutput, so no line can slip in between its ToString and
            // Clear and be lost.
            lock (output) { output.AppendLine(line); }
            if (Echo) Console.WriteLine(line);
        }

        public static string TakeOutput()
        {
            lock (output)
            {
                string s = output.ToString();
                output.Clear();
                return s;
            }
        }

        /// <summary>Whether the time server takes a connection.</summary>
        static bool Answers()
        {
            try
            {
                var uri = new Uri(Scenes.TimeUrl);
                using (var c = new TcpClient())
                {
                    // False when the connect has not finished within 500 ms. A bad or null
                    // TimeUrl, or a refused connection, throws and becomes false below.
                    return c.ConnectAsync(uri.Host, uri.Port).Wait(500) && c.Connected;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Runs one command line; false on quit.</summary>
        public static bool Execute(string line)
        {
            // Splits into at most three parts: the command, the first word and the rest with its
            // spaces. For example, "tap Armory Button" gives tap, Armory, Button, and "drag Knob
            // 10 -5" gives drag, Knob, "10 -5".
            var w = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # do nothing and keep the loop going.
            if (w.Length == 0 || w[0].StartsWith("#")) return true;
            try
            {
                switch (w[0])
                {
                    case "wait": Engine.Run(F(w[1])); break;
                    case "show": Print(Show()); break;
                    case "tap": Tap(w.Length > 2 ? w[1] + " " + w[2] : w[1]); break; // names may hold spaces ("Armory Button")
                    case "type": TypeText(w[1], w.Length > 2 ? w[2] : ""); break;
                    case "drag":
                        // The rest is split on single spaces, so "10  -5" yields an empty entry
                        // that F rejects as a bad command.
                        var xy = w[2].Split(' ');
                        Drag(w[1], F(xy[0]), F(xy[1]));
                        break;
                    case "touch":
                        // Joins the parts back and splits again, so the coordinates are the first
                        // two numbers whatever the spacing.
                        var p = (w[1] + " " + (w.Length > 2 ? w[2] : "")).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        Input.FingerDown(new Vector2(F(p[0]), F(p[1])));
                        Engine.Step();
                        break;
                    case "release": Input.FingerUp(); Engine.Step(); break;
                    // Key names are matched ignoring case. An unknown name throws
                    // ArgumentException and is reported as a bad command.
                    case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); Engine.Step(); break;
                    case "joy":
                        float joyX = F(w[1]);
                        // Zero ends the joystick move. Any other value pushes the stick along x
                        // only.
                        if (joyX == 0) EasyJoystick.HostMoveEnd();
                        else EasyJoystick.HostMove(new Vector2(joyX, 0));
                        Engine.Step();
                        break;
                    case "quit": return false;
                    default: Print("unknown command: " + w[0]); break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                // Reached when an argument is missing (IndexOutOfRange), a number does not parse
                // (Format) or a key name is unknown (Argument). Other exceptions propagate to the
                // caller.
                Print("bad command: " + line);
            }
            return true;
        }

        /// <summary>
        /// Invariant culture, so "0.5" parses the same on any machine locale.
        /// </summary>
        static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        static string PathOf(Transform t)
        {
            // Builds the full path by recursion, for example Canvas/Menu/Play.
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }

        /// <summary>The active objects whose name is NAME or whose path ends with /NAME, topmost last.</summary>
        static List<T> Find<T>(string name) where T : Component
        {
            var found = new List<T>();
            // Starts from each root and walks its hierarchy. A name with a slash, such as
            // Menu/Play, matches by path suffix.
            foreach (var root in Engine.LiveObjects().Where(g => g.transform.parent == null))
                foreach (var c in root.GetComponentsInChildren<T>())
                    if (c.name == name || PathOf(c.transform).EndsWith("/" + name)) found.Add(c);
            return found;
        }

        public static bool Tap(string name)
        {
            // Of the buttons matching by name or path, the last one that is enabled, interactable
            // and not covered is taken.
            var b = Find<Button>(name).LastOrDefault(x => x.enabled && x.interactable && !Covered(x.transform));
            // Clones of one template share a name: such a button is tapped by its label (a Text on or under it).
            if (b == null) b = Engine.LiveObjects().Select(g => g.GetComponent<Button>()).LastOrDefault(x => x != null && x.isActiveAndEnabled && x.interactable && !Covered(x.transform) && x.GetComponentInChildren<Text>() != null && x.GetComponentInChildren<Text>().text == name);
            if (b == null)
            {
                Print("no button " + name);
                return false;
            }
            b.Click();
            // One frame runs after the click, so its effects are visible to the next command.
            Engine.Step();
            return true;
        }

        /// <summary>Whether a panel that takes taps (an active Image stretched over its parent) is drawn after t, so
        /// uGUI's raycast would stop there first.</summary>
        static bool Covered(Transform t)
        {
            // Walks from t up to the root, checking at each level the siblings after t, which uGUI
            // draws on top of it.
            for (; t.parent != null; t = t.parent)
                for (int i = t.GetSiblingIndex() + 1; i < t.parent.childCount; i++)
                {
                    var r = t.parent.GetChild(i) as RectTransform;
                    var g = r == null ? null : r.GetComponent<Image>();
                    // Only a full-stretch Image (anchors 0,0 to 1,1) counts, so a smaller
                    // overlapping image does not block the tap.
                    if (g != null && g.isActiveAndEnabled && g.raycastTarget && r.anchorMin == Vector2.zero && r.anchorMax == Vector2.one) return true;
                }
            return false;
        }

        static void TypeText(string name, string text)
        {
            var f = Find<InputField>(name).LastOrDefault();
            if (f == null) { Print("no input field " + name); return; }
            // Sets the text directly and then fires onEndEdit, as if editing had just ended.
            f.text = text;
            f.onEndEdit.Invoke(text);
            Engine.Step();
        }

        static void Drag(string name, float dx, float dy)
        {
            var target = Find<Transform>(name).Select(t => t.GetComponent<IDragHandler>()).LastOrDefault(h => h != null);
            if (target == null) { Print("no draggable " + name); return; }
            // The drag always starts at the screen centre, wherever the target is.
            var start = new Vector2(Screen.width / 2f, Screen.height / 2f);
            var e = new PointerEventData(EventSystem.current) { position = start, pressPosition = start };
            var begin = target as IBeginDragHandler;
            if (begin != null) begin.OnBeginDrag(e);
            // The move is cut into ten equal deltas, each followed by a frame. Dragging by 100, 0
            // sends ten deltas of 10, 0, ending 100 right of the centre.
            const int steps = 10;
            for (int i = 0; i < steps; i++)
            {
                e.delta = new Vector2(dx / steps, dy / steps);
                e.position += e.delta;
                target.OnDrag(e);
                Engine.Step();
            }
            var end = target as IEndDragHandler;
            if (end != null) end.OnEndDrag(e);
            Engine.Step();
        }

        /// <summary>The active UI under each Canvas as an indented tree.</summary>
        public static string Show()
        {
            var sb = new StringBuilder();
            // Only active root objects carrying a Canvas are printed.
            foreach (var root in Engine.LiveObjects().Where(g => g.transform.parent == null && g.activeInHierarchy && g.GetComponent<Canvas>() != null))
                Write(sb, root.transform, 0);
            return sb.ToString().TrimEnd();
        }

        static void Write(StringBuilder sb, Transform t, int depth)
        {
            // An inactive object and its whole subtree are left out.
            if (!t.gameObject.activeInHierarchy) return;
            sb.Append(' ', depth * 2).Append(t.name);
            var text = t.GetComponent<Text>();
            // Newlines are escaped so every node stays on one line.
            if (text != null && text.enabled) sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
            var button = t.GetComponent<Button>();
            if (button != null) sb.Append(button.interactable ? " [button]" : " [button, off]");
            var image = t.GetComponent<Image>();
            // A fill is shown for Filled images and for any image whose fillAmount is below 1,
            // with two decimals.
            if (image != null && (image.type == Image.Type.Filled || image.fillAmount < 1)) sb.Append(" fill=").Append(image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
            var slider = t.GetComponent<Slider>();
            if (slider != null) sb.Append(" slider=").Append(slider.value.ToString("0.00", CultureInfo.InvariantCulture));
            var input = t.GetComponent<InputField>();
            if (input != null) sb.Append(" input=\"").Append(input.text).Append('"');
            sb.AppendLine();
            // Children are printed in sibling order, indented two more spaces per level.
            foreach (Transform c in t) Write(sb, c, depth + 1);
        }
    }
}
