// The start program's host: plays Unity's part by running frames, feeding input and printing the
// screen as text.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stands in for the engine's player loop: each input method sets fields on the static Input class,
/// advances the engine by whole fixed frames and then puts the input back, so one command does not
/// leave a button, finger or axis held for the next. Screen reads the resulting scene and UI back
/// out as text.
/// </summary>
public class Host
{
    /// <summary>
    /// Every frame advances game time by exactly a thirtieth of a second, however long it really
    /// takes, and Wait converts seconds into frames against this value.
    /// </summary>
    public const float FrameTime = 1f / 30;
    /// <summary>
    /// Set once at construction; Stroke reads it to choose between a finger and the left mouse
    /// button.
    /// </summary>
    readonly bool touch;

    public Host(bool touch)
    {
        this.touch = touch;
        // Game scripts that check for touch support see the same mode as the gestures this host
        // sends.
        Input.touchSupported = touch;
    }

    public void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Step(FrameTime);
    }

    public void Wait(float seconds)
    {
        // Rounds up to whole frames; taking off 0.001 stops a time that is an exact multiple of a
        // frame from gaining an extra frame through float error. For example 1 second gives 30
        // frames, 0.05 seconds gives 1.5 and so 2, and zero or a negative time gives none.
        Frames((int)System.Math.Ceiling(seconds / FrameTime - 0.001));
    }

    static Vector3 ScreenPoint(float x, float y)
    {
        // Map coordinates lie on the ground plane: x becomes world x and y becomes world z at
        // height 0. The main camera turns that point into screen pixels, so the result depends on
        // where the camera is now.
        return Camera.main.WorldToScreenPoint(new Vector3(x, 0, y));
    }

    static Touch Finger(Vector3 at, Vector3 from, TouchPhase phase)
    {
        // The delta is the step from the previous sample, which stands for the finger's movement
        // this frame.
        return new Touch { position = at, deltaPosition = at - from, phase = phase };
    }

    // Press at a, move to b over some frames, release: a touch with --touch, else the left mouse button.
    void Stroke(Vector3 a, Vector3 b, int moves)
    {
        Vector3 last = a;
        // The press: a finger begins at a with no movement, or the pointer moves to a before the
        // button goes down.
        if (touch) Input.SetTouches(Finger(a, a, TouchPhase.Began));
        else Input.mousePosition = a;
        // The button is set in both modes, so touch mode also releases a mouse button left down.
        Input.SetMouseButton(0, !touch);
        // One frame holds the press alone, so scripts see the start before any movement.
        Frames(1);
        for (int i = 1; i <= moves; i++)
        {
            // Step i lands i/moves of the way, so with 10 moves the points sit at 10%, 20% and so
            // on, and the last is exactly b. With 0 moves the loop never runs, so this division is
            // never reached.
            Vector3 p = Vector3.Lerp(a, b, i / (float)moves);
            if (touch) Input.SetTouches(Finger(p, last, TouchPhase.Moved));
            else Input.mousePosition = p;
            last = p;
            Frames(1);
        }
        // The mouse path only lifts the button and leaves the pointer at b.
        if (touch) Input.SetTouches(Finger(b, b, TouchPhase.Ended));
        Input.SetMouseButton(0, false);
        Frames(1);
        // After the Ended frame comes a frame with no touches at all, so no finger is still
        // reported at b.
        Input.SetTouches();
        Frames(1);
    }

    public void Tap(int x, int y)
    {
        Vector3 p = ScreenPoint(x, y);
        // Zero moves gives a press frame, a release frame and an empty frame: three frames in all.
        Stroke(p, p, 0);
    }

    public void Drag(float x1, float y1, float x2, float y2)
    {
        // Ten moves gives 13 frames: the press, ten steps, the release and an empty frame.
        Stroke(ScreenPoint(x1, y1), ScreenPoint(x2, y2), 10);
    }

    /// <summary>Two touches whose distance changes by the factor.</summary>
    public void Pinch(float factor)
    {
        Resolution r = UnityEngine.Screen.currentResolution;
        // The fingers are centred on the middle of the screen's resolution and start 50 pixels to
        // either side.
        var centre = new Vector3(r.width / 2f, r.height / 2f, 0);
        var apart = new Vector3(50, 0, 0);
        Input.SetTouches(Finger(centre - apart, centre - apart, TouchPhase.Began), Finger(centre + apart, centre + apart, TouchPhase.Began));
        Frames(1);
        for (int i = 1; i <= 10; i++)
        {
            // The half-gap changes linearly from 50 to 50 times the factor over ten frames. With
            // factor 2 it is 75 at the fifth frame and 100 at the end, leaving the fingers 200
            // pixels apart; a factor below 1 draws them together.
            Vector3 d = apart * (1 + (factor - 1) * i / 10f);
            Input.SetTouches(Finger(centre - d, centre - d, TouchPhase.Moved), Finger(centre + d, centre + d, TouchPhase.Moved));
            Frames(1);
        }
        // Lifting both fingers takes one more frame, twelve in all.
        Input.SetTouches();
        Frames(1);
    }

    /// <summary>Mouse wheel notches, one a frame; positive goes up.</summary>
    public void Scroll(int notches)
    {
        for (int i = 0; i < System.Math.Abs(notches); i++)
        {
            // Each notch is one frame of 0.1 on the wheel axis, signed by direction. Zero notches
            // runs only the reset frame below.
            Input.SetAxis("Mouse ScrollWheel", notches > 0 ? 0.1f : -0.1f);
            Frames(1);
        }
        // The last notch is followed by a frame with the wheel at rest.
        Input.SetAxis("Mouse ScrollWheel", 0);
        Frames(1);
    }

    public void Keys(float horizontal, float vertical, float seconds)
    {
        Input.SetAxis("Horizontal", horizontal);
        Input.SetAxis("Vertical", vertical);
        Wait(seconds);
        // The axes are zeroed without running a frame, so the first frame of the next command is
        // the first to see them released.
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", 0);
    }

    /// <summary>
    /// What a UI button does: calls the public method of the canvas's current panel; in a scene with
    /// no canvas, clicks the immediate-GUI button of that text.
    /// </summary>
    public bool Press(string method)
    {
        var canvas = GameObject.Find("GameCanvas");
        if (canvas == null)
        {
            // The text is left in GUILayout.clicked for the frame run next, and true is returned
            // whatever that frame does with it.
            GUILayout.clicked = method;
            Frames(1);
            return true;
        }
        GamePanel panel = canvas.GetComponent<GameCanvas>().currentPanel;
        // Only a method with no parameters matches. A missing or non-public one returns false
        // without running a frame.
        var m = panel.GetType().GetMethod(method, System.Type.EmptyTypes);
        if (m == null || !m.IsPublic) return false;
        m.Invoke(panel, null);
        Frames(1);
        return true;
    }

    /// <summary>Runs one command line; a line it can't read is reported and skipped.</summary>
    public void Do(string line)
    {
        // Runs of spaces and tabs count as one separator, and a blank line does nothing.
        string[] w = line.Split(new[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        try
        {
            // Each handled command returns. An unknown word falls out of the switch to the message
            // below, and so does a line whose arguments are missing (IndexOutOfRangeException) or
            // are not numbers (FormatException); for example "tap 3" fails on its second
            // coordinate. Extra words are ignored.
            switch (w[0])
            {
                // Tap coordinates and scroll notches must be whole numbers; the other arguments go
                // through F.
                case "tap": Tap(int.Parse(w[1]), int.Parse(w[2])); return;
                case "drag": Drag(F(w[1]), F(w[2]), F(w[3]), F(w[4])); return;
                case "pinch": Pinch(F(w[1])); return;
                case "scroll": Scroll(int.Parse(w[1])); return;
                case "keys": Keys(F(w[1]), F(w[2]), F(w[3])); return;
                case "wait": Wait(F(w[1])); return;
                case "show": System.Console.Write(Screen()); return;
                case "press":
                    if (!Press(w[1])) System.Console.WriteLine("? the current panel has no public method " + w[1]);
                    return;
            }
        }
        catch (System.FormatException) { }
        catch (System.IndexOutOfRangeException) { }
        System.Console.WriteLine("? can't read: " + line);
    }

    static float F(string s)
    {
        // The invariant culture makes "0.5" read the same whatever the machine's locale.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>The components of that type on the scene's active objects.</summary>
    public static List<T> All<T>() where T : Component
    {
        var found = new List<T>();
        foreach (var go in Engine.sceneObjects)
        {
            // Only the first component of the type on each object counts, and an object inactive
            // in its hierarchy is skipped. The order is that of Engine.sceneObjects.
            var c = go.GetComponent<T>();
            if (c != null && go.activeInHierarchy) found.Add(c);
        }
        return found;
    }

    static string Bare(GameObject go)
    {
        // Instantiated copies carry "(Clone)" in their names; removing it lets a prop match its
        // key in Signs and prints names as the prefab's.
        return go.name.Replace("(Clone)", "");
    }

    /// <summary>
    /// Printed under every map grid; its letters must agree with Signs and with the actor letters
    /// chosen in Screen.
    /// </summary>
    public const string Legend = "~ fog  # rock  : soil  c clay  i iron  g gold  G rich gold  R ruby  E emerald  . empty  X marked\n"
        + "> stairs down  < stairs up  S spawn  B boss  H home  T tree  , grass  = road\n"
        + "m minion  v villager  M monster  ^ trap  + sentry";

    /// <summary>
    /// Blocks are looked up by material name and props by object name, both as set up in Scenes,
    /// and several kinds share one letter.
    /// </summary>
    static readonly Dictionary<string, char> Signs = new Dictionary<string, char>
    {
        { "fog", '~' }, { "rock", '#' }, { "soil", ':' }, { "clay", 'c' }, { "iron", 'i' }, { "gold", 'g' }, { "gold2", 'G' },
        { "gold3", 'G' }, { "ruby", 'R' }, { "emerald", 'E' }, { "stairsdown", '>' }, { "stairs", '<' }, { "dock", 'S' },
        { "gravespawn", 'S' }, { "hellspawn", 'S' }, { "cultspawn", 'S' }, { "graveboss", 'B' }, { "hellboss", 'B' },
        { "cultboss", 'B' }, { "shack", 'H' }, { "home_sm", 'H' }, { "home", 'H' }, { "tree", 'T' }, { "tree2", 'T' },
        { "grass", ',' }, { "roadtrack", '=' },
    };

    /// <summary>The viewed depth as a grid of what is visible on each square, then the UI.</summary>
    public string Screen()
    {
        var s = new StringBuilder();
        var levelObject = GameObject.Find("LevelGen");
        // Only a scene with an object named LevelGen gets a map; any other scene lists its
        // renderers instead.
        if (levelObject != null)
        {
            LevelGen level = levelObject.GetComponent<LevelGen>();
            int size = level.mapSize;
            var grid = new char[size, size];
            // Later steps win: the block's material comes first, then any prop on it, then an X
            // for a square marked for digging that fog does not hide. Actors drawn afterwards
            // cover all of these.
            foreach (DiggableBlock b in level.localmap)
            {
                char c = '.';
                if (b.blockModel.enabled) Signs.TryGetValue(b.blockModel.sharedMaterial.name, out c);
                if (b.prop != null) Signs.TryGetValue(Bare(b.prop), out c);
                if (b.tile.markedForDig && !b.isFog) c = 'X';
                grid[b.tile.x, b.tile.y] = c;
            }
            foreach (var a in All<Actor>())
            {
                // Hidden actors and actors with a negative coordinate are not drawn.
                if (!a.showing || a.x < 0 || a.y < 0) continue;
                grid[a.x, a.y] = a is Monster ? 'M' : a is Minion ? 'm' : a is Villager ? 'v' : a is spiketrap ? '^' : '+';
            }
            s.AppendLine("Depth " + level.currentDepth);
            // Rows print from the highest y down, so larger y is at the top, and each row starts
            // with its number padded to two places.
            for (int y = size - 1; y >= 0; y--)
            {
                s.Append(y.ToString().PadLeft(2)).Append(' ');
                for (int x = 0; x < size; x++) s.Append(grid[x, y]);
                s.AppendLine();
            }
            // The ruler gives the last digit of each column's number.
            s.AppendLine("   " + "01234567890123456789".Substring(0, size));
            s.AppendLine(Legend);
        }
        else
        {
            // In a scene without a map, each active renderer is listed with its name, world
            // position and rotation in degrees.
            foreach (var r in All<Renderer>())
                s.AppendLine(r.name + " at " + r.transform.position + ", turned " + r.transform.localRotation.eulerAngles);
        }
        var canvas = GameObject.Find("GameCanvas");
        if (canvas != null) s.AppendLine("panel: " + canvas.GetComponent<GameCanvas>().currentPanel.name);
        foreach (var t in All<Text>())
            if (t.enabled && t.text != "") s.AppendLine("text " + Bare(t.gameObject) + ": " + t.text);
        foreach (var bar in All<HealthBar>())
        {
            var whole = bar.GetComponent<RectTransform>().sizeDelta.x;
            // The percent is the foreground's width over the bar's own width, so a bar 40 wide
            // with a foreground 20 wide shows 50%.
            s.AppendLine("health bar " + Bar(bar) + ": " + (int)System.Math.Round(100 * bar.fgd.sizeDelta.x / whole) + "%");
        }
        // A build button is shown as selected when its Button's colours equal the ColorBlock it
        // holds for the selected state.
        foreach (var button in All<HighlightBuildButton>())
            s.AppendLine("button " + button.name + (button.GetComponent<Button>().colors.Equals(button.selected) ? " (selected)" : ""));
        foreach (var label in GUILayout.drawn) s.AppendLine("gui: " + label);
        if (levelObject != null)
        {
            // Gold and population come from the singletons, which are read only when the scene has
            // a map.
            s.AppendLine("mode " + BuildMenu.currentMode + ", gold " + ResourcesManager.instance.gold + ", population " + StatusIndicator.instance.numMinions);
        }
        Camera camera = Camera.main;
        s.AppendLine("camera at " + camera.transform.position + ", field of view " + camera.fieldOfView.ToString("F1"));
        return s.ToString();
    }

    // A bar that follows an actor is named by it, with the actor's health.
    static string Bar(HealthBar bar)
    {
        // A bar with no target, or whose target has no Actor, falls back to its own name.
        var target = bar.GetComponent<CenterOnTransform>().target;
        var actor = target == null ? null : target.GetComponent<Actor>();
        return actor == null ? Bare(bar.gameObject) : Bare(actor.gameObject) + " (health " + actor.health + ")";
    }
}
