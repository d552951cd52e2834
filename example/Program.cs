using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Runs the game on the engine stand-in from the start scene and takes the player's actions from
/// standard input, one a line:
///   click NAME     a pointer click on the active object of that name (or holding a component of
///                  that class)
///   press ACTION   an input button (e.g. UIShoulderNext, UICancel) down for one frame
///   frames N       let N frames pass
///   quit           stop
/// After each action a few frames pass and the texts on screen are printed. The game's log goes to
/// standard output too. The program ends at quit, at the end of the input, or when the game quits.
/// </summary>
public static class Program
{
    private const int BootFrames = 120;
    private const int FramesPerAction = 15;

    public static int Main(string[] args)
    {
        // The game's assembly is loaded before the prefabs name its classes.
        System.Reflection.Assembly.Load(typeof(GameManager).Assembly.GetName());
        Host.SceneBuilder = Scenes.Build;
        SceneManager.LoadScene(GameSettings.StartScene);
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
                case "press":
                    Host.Press(argument);
                    break;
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
                    Console.WriteLine("unknown command " + command + " (click NAME, press ACTION, frames N, quit)");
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

    private static void click(string name)
    {
        GameObject target = activeObjects().FirstOrDefault(g => g.name == name)
            ?? activeObjects().FirstOrDefault(g => g.GetComponents<Component>().Any(c => c.GetType().Name == name));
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
    /// The texts of the active text components, with the state of the active toggles and sliders.
    /// </summary>
    private static void printScreen()
    {
        Console.WriteLine("----- screen: " + SceneManager.GetActiveScene().name + " -----");
        foreach (GameObject go in activeObjects())
        {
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
                    Console.WriteLine("  " + path(go.transform) + ": " + shown.Trim().Replace("\n", "\n      "));
                }
            }
        }
        Console.WriteLine("-----");
    }
}
