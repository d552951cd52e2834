using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Runs the game on the engine stand-in from the start scene (or the scene named as an argument;
/// "static-arena" makes the static map the arena) and takes the player's actions from standard
/// input, one a line:
///   click NAME     a pointer click on the active object of that name or whose path (as printed)
///                  ends with NAME ("A/B") or, after its root's name, is NAME ("Root/A"), else
///                  holding a component of that class, else the clickable object showing that
///                  text; "NAME#N" takes the N-th match (from 1)
///   type NAME TEXT the text typed into the active object NAME (its text component), then submitted
///   press ACTION   an input button (e.g. UIShoulderNext, UICancel) down for one frame
///   cell X Y       a click on the arena board at the world point X Y: the pointer rests there for
///                  three frames (the path to it is drawn), then the left button goes down and what
///                  takes clicks at the point (an enemy) is clicked
///   map X Y R      the arena board within R cells of X Y (walls, squad, enemies, objects)
///   frames N       let N frames pass
///   quit           stop
/// After each action a few frames pass and the texts on screen are printed. The game's log goes to
/// standard output too. The program ends at quit, at the end of the input, or when the game quits.
/// </summary>
public static class Program
{
    private const int BootFrames = 120;
    private const int FramesPerAction = 15;
    private static readonly HashSet<BloodDrops> bloodShown = new HashSet<BloodDrops>();

    public static int Main(string[] args)
    {
        // The game's assembly is loaded before the prefabs name its classes.
        System.Reflection.Assembly.Load(typeof(GameManager).Assembly.GetName());
        Host.SceneBuilder = Scenes.Build;
        // The build's scenes: "static-arena" puts the static arena in place of the procedural one;
        // the first scene is the start scene, unless another is named (a scene no game code loads).
        if (args.Contains("static-arena"))
        {
            Scenes.UseStaticArena();
        }
        SceneManager.LoadScene(args.FirstOrDefault(a => a != "static-arena") ?? GameSettings.StartScene);
        Host.Frames(BootFrames);
        printScreen();

        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine();
            Console.WriteLine("> " + line);

            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            string argument = space < 0 ? "" : line.Substring(space + 1).Trim();
            int frames = FramesPerAction;
            switch (command)
            {
                case "click":
                    click(argument);
                    break;
                case "type":
                    type(argument);
                    break;
                case "press":
                    Host.Press(argument);
                    break;
                case "cell":
                    cell(argument);
                    break;
                case "map":
                    map(argument);
                    continue;
                case "frames":
                    if (!int.TryParse(argument, out frames))
                    {
                        Console.WriteLine("frames takes a number");
                        continue;
                    }
                    break;
                case "quit":
                    return 0;
                default:
                    Console.WriteLine("unknown command " + command + " (click NAME, type NAME TEXT, press ACTION, cell X Y, map X Y R, frames N, quit)");
                    continue;
            }
            for (int i = 0; i < frames && !Host.QuitRequested; i++)
            {
                Host.Step();
            }
            printScreen();
        }
        if (Host.QuitRequested)
        {
            Console.WriteLine("(the game quit)");
        }
        return 0;
    }

    /// <summary>
    /// "map X Y R": the board's cells within R of X,Y, north up: '.' walkable, '#' blocked, 'P' a
    /// squad member, 'E' another character, 'n' one to talk to, 'o' an interactable object.
    /// </summary>
    private static void map(string argument)
    {
        string[] parts = argument.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        System.Globalization.CultureInfo invariant = System.Globalization.CultureInfo.InvariantCulture;
        float x0 = 0f, y0 = 0f;
        int r = 0;
        if (parts.Length != 3 || AstarPath.active == null ||
            !float.TryParse(parts[0], System.Globalization.NumberStyles.Float, invariant, out x0) ||
            !float.TryParse(parts[1], System.Globalization.NumberStyles.Float, invariant, out y0) ||
            !int.TryParse(parts[2], out r))
        {
            Console.WriteLine("map takes three numbers (X Y R), in the arena");
            return;
        }
        Dictionary<(int, int), char> marks = new Dictionary<(int, int), char>();
        void mark(Component c, char m)
        {
            marks[((int)Math.Floor(c.transform.position.x), (int)Math.Floor(c.transform.position.y))] = m;
        }
        foreach (Collider2D c in UnityEngine.Object.FindObjectsOfType<Collider2D>().Where(c => c.gameObject.activeInHierarchy && c.gameObject.layer == LayerMask.NameToLayer("Interactable")))
        {
            mark(c, 'o');
        }
        foreach (CharacterDialog c in UnityEngine.Object.FindObjectsOfType<CharacterDialog>().Where(c => c.gameObject.activeInHierarchy))
        {
            mark(c, 'n');
        }
        foreach (CharacterBattle c in UnityEngine.Object.FindObjectsOfType<CharacterBattle>().Where(c => c.gameObject.activeInHierarchy))
        {
            mark(c, c.GetComponentInParent<PlayerInput>() != null || c.gameObject.tag == "Player" ? 'P' : 'E');
        }
        int left = (int)Math.Floor(x0) - r, top = (int)Math.Floor(y0) + r;
        for (int y = top; y >= top - 2 * r; y--)
        {
            System.Text.StringBuilder row = new System.Text.StringBuilder(string.Format("{0,5} ", y));
            for (int x = left; x <= left + 2 * r; x++)
            {
                Pathfinding.GraphNode node = AstarPath.active.GetNearest(new Vector3(x + 0.5f, y + 0.5f, 0f)).node;
                row.Append(marks.TryGetValue((x, y), out char m) ? m : node != null && node.Walkable ? '.' : '#');
            }
            Console.WriteLine(row);
        }
        Console.WriteLine("      x from " + left + " to " + (left + 2 * r));
    }

    private static void click(string name)
    {
        // "NAME#N" picks the N-th (from 1) of the active objects that match.
        int nth = 1;
        int hash = name.LastIndexOf('#');
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth) && nth > 0)
        {
            name = name.Substring(0, hash);
        }
        else
        {
            nth = 1;
        }
        List<GameObject> active = activeObjects();
        List<GameObject> matches = active.Where(g => g.name == name || path(g.transform) == name || path(g.transform).EndsWith("/" + name)
            || g.transform.root.name + "/" + path(g.transform) == name).ToList();
        if (matches.Count == 0)
        {
            matches = active.Where(g => g.GetComponents<Component>().Any(c => c.GetType().Name == name)).ToList();
        }
        if (matches.Count == 0)
        {
            matches = clickablesShowing(name, active);
        }
        GameObject target = matches.Skip(nth - 1).FirstOrDefault();
        if (target == null)
        {
            Console.WriteLine("nothing active is called " + name);
            return;
        }
        // A click is made with the mouse, as the input sees it.
        Host.Press("Mouse0");
        try
        {
            ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        }
        catch (Exception e)
        {
            // The engine logs what a click handler throws and goes on.
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// A click at a point of the arena board, as the mouse makes it: the pointer rests on the point
    /// for three frames, then the left button goes down (the arena reads it as the MouseLeftClick
    /// action) and every object there taking pointer clicks gets one.
    /// </summary>
    private static void cell(string argument)
    {
        string[] parts = argument.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        float x = 0f, y = 0f;
        if (parts.Length != 2 ||
            !float.TryParse(parts[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out x) ||
            !float.TryParse(parts[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out y))
        {
            Console.WriteLine("cell takes two numbers (the world point X Y)");
            return;
        }
        Vector3 world = new Vector3(x, y, 0f);
        for (int i = 0; i < 3; i++)
        {
            pointAt(world);
            Host.Step();
        }
        pointAt(world);
        Host.Press("Mouse0");
        Host.Press("MouseLeftClick");
        foreach (GameObject target in Physics2D.OverlapPointAll(world).Select(c => c.gameObject).Distinct().ToList())
        {
            if (target.GetComponent<IPointerClickHandler>() == null)
            {
                continue;
            }
            try
            {
                ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>
    /// Puts the mouse over the world point (through the main camera when there is one).
    /// </summary>
    private static void pointAt(Vector3 world)
    {
        Camera cam = Camera.main;
        Host.MousePosition = cam != null ? cam.WorldToScreenPoint(world) : world;
    }

    /// <summary>
    /// The nearest objects taking clicks at or above the active texts showing the words (map nodes,
    /// list entries and options are copies of one prefab, told apart by what they show).
    /// </summary>
    private static List<GameObject> clickablesShowing(string words, List<GameObject> active)
    {
        List<GameObject> found = new List<GameObject>();
        foreach (GameObject go in active)
        {
            TMP_Text tmp = go.GetComponent<TMP_Text>();
            Text text = go.GetComponent<Text>();
            string shown = tmp != null && tmp.enabled ? tmp.text : text != null && text.enabled ? text.text : null;
            if (shown == null || shown.Trim() != words)
            {
                continue;
            }
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (t.GetComponents<Component>().Any(c => c is IPointerClickHandler))
                {
                    found.Add(t.gameObject);
                    break;
                }
            }
        }
        return found;
    }

    /// <summary>
    /// "type NAME TEXT": the text goes into the first text component of the active object NAME, which
    /// then gets a submit (as a typed field does on Enter).
    /// </summary>
    private static void type(string argument)
    {
        int space = argument.IndexOf(' ');
        string name = space < 0 ? argument : argument.Substring(0, space);
        GameObject target = activeObjects().FirstOrDefault(g => g.name == name);
        TMP_Text field = target != null ? target.GetComponentInChildren<TMP_Text>() : null;
        if (field == null)
        {
            Console.WriteLine("nothing active called " + name + " takes text");
            return;
        }
        field.text = space < 0 ? "" : argument.Substring(space + 1);
        try
        {
            ExecuteEvents.Execute(target, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Every active object, root by root (oldest first), each hierarchy depth first.
    /// </summary>
    private static List<GameObject> activeObjects()
    {
        List<GameObject> found = new List<GameObject>();
        foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
        {
            collect(root, found);
        }
        return found;
    }

    private static void collect(Transform t, List<GameObject> found)
    {
        if (!t.gameObject.activeInHierarchy)
        {
            return;
        }
        found.Add(t.gameObject);
        foreach (Transform child in t)
        {
            collect(child, found);
        }
    }

    private static string path(Transform t)
    {
        string p = t.name;
        for (Transform up = t.parent; up != null && up.parent != null; up = up.parent)
        {
            p = up.name + "/" + p;
        }
        return p;
    }

    /// <summary>
    /// The texts of the active text components, with the state of the active toggles and sliders,
    /// and each row of coloured icons (health dots, pips, cards) as its colours in order, and the blood
    /// drops new since the last print. What a canvas group makes transparent is not shown.
    /// </summary>
    private static void printScreen()
    {
        Console.WriteLine("----- screen: " + SceneManager.GetActiveScene().name + " -----");
        foreach (GameObject go in activeObjects())
        {
            if (transparent(go.transform))
            {
                continue;
            }
            BloodDrops blood = go.GetComponent<BloodDrops>();
            if (blood != null && bloodShown.Add(blood))
            {
                Console.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "  blood at {0:0.#},{1:0.#}: {2}",
                    go.transform.position.x, go.transform.position.y, colourName(go.GetComponent<SpriteRenderer>().color)));
            }
            string icons = iconRow(go.transform);
            if (icons != null)
            {
                Console.WriteLine("  " + owner(go.transform) + path(go.transform) + ": " + icons);
            }
            foreach (Component c in go.GetComponents<Component>())
            {
                string shown = null;
                TMP_Text tmp = c as TMP_Text;
                Text text = c as Text;
                Toggle toggle = c as Toggle;
                Slider slider = c as Slider;
                if (tmp != null && tmp.enabled && !string.IsNullOrEmpty(tmp.text))
                {
                    shown = tmp.text;
                }
                else if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
                {
                    shown = text.text;
                }
                else if (toggle != null)
                {
                    shown = toggle.isOn ? "[x]" : "[ ]";
                }
                else if (slider != null)
                {
                    shown = "<" + slider.value.ToString("0.##") + " of " + slider.minValue.ToString("0.##") + ".." + slider.maxValue.ToString("0.##") + ">";
                }
                if (shown != null)
                {
                    Console.WriteLine("  " + owner(go.transform) + path(go.transform) + ": " + shown.Trim().Replace("\n", "\n      "));
                }
            }
        }
        Console.WriteLine("-----");
    }

    /// <summary>
    /// "[NAME X,Y] " for what is shown over a character in the arena (its root is the character's
    /// object), else nothing.
    /// </summary>
    private static string owner(Transform t)
    {
        Transform root = t.root;
        Character c = ArenaManager.GetTeam("Player").Concat(ArenaManager.GetEnemies("Player")).FirstOrDefault(x => x.Object == root.gameObject);
        return c == null ? "" : string.Format(System.Globalization.CultureInfo.InvariantCulture, "[{0} {1:0.#},{2:0.#}] ", c.Name, root.position.x, root.position.y);
    }

    private static bool transparent(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && group.alpha <= 0f)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The children of t that show only a coloured image (not the default white), as runs of the
    /// same colour: "3 GreenBright, 2 Gray2". A colour is named after the game's palette
    /// (GameColors) where it is one of it; an image whose colour is tweening is "blinking".
    /// </summary>
    private static string iconRow(Transform t)
    {
        List<string> colours = new List<string>();
        foreach (Transform child in t)
        {
            Image image = child.GetComponent<Image>();
            if (!child.gameObject.activeInHierarchy || transparent(child) || image == null || !image.enabled || child.childCount > 0 || image.color == Color.white)
            {
                continue;
            }
            colours.Add(DG.Tweening.DOTween.IsTweening(image) ? "blinking" : colourName(image.color));
        }
        if (colours.Count == 0)
        {
            return null;
        }
        List<string> runs = new List<string>();
        for (int i = 0, n; i < colours.Count; i += n)
        {
            for (n = 1; i + n < colours.Count && colours[i + n] == colours[i]; n++)
            {
            }
            runs.Add(n + " " + colours[i]);
        }
        return string.Join(", ", runs);
    }

    private static string colourName(Color c)
    {
        string hex = rgba(c);
        foreach (System.Reflection.FieldInfo f in typeof(GameColors).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
        {
            if (f.FieldType == typeof(Color) && rgba((Color)f.GetValue(null)) == hex)
            {
                return f.Name;
            }
        }
        return "#" + hex;
    }

    private static string rgba(Color c)
    {
        return string.Concat(new[] { c.r, c.g, c.b, c.a }.Select(v => Mathf.RoundToInt(Mathf.Clamp01(v) * 255).ToString("X2")));
    }
}
