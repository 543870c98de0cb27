// The host's typed commands: what a tap, a pointer entering, time passing and a look at the screen are in
// Unity. The tests drive the game through the same commands.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Commands
{
    /// <summary>Registers the layout, loads the boot scene and runs frames until the main menu is up.</summary>
    public static void Boot()
    {
        Layout.Register();
        EngineHost.LoadScene(Layout.BootScene);
        EngineHost.RunUntil(() => EngineHost.ActiveScene == Constants.GameLevels.Scene_Main_Menu.ToString(), 60);
        EngineHost.Frame();
    }

    /// <summary>Runs one command line; answers false for quit.</summary>
    public static bool Execute(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return true;
        }
        switch (words[0])
        {
            case "click":
                Click(words[1], words.Length > 2 ? words[2] : null, words.Length > 3 ? words[3] : null);
                return true;
            case "enter":
                Enter(words[1]);
                return true;
            case "wait":
                EngineHost.Advance(float.Parse(words[1], CultureInfo.InvariantCulture));
                return true;
            case "show":
                Console.WriteLine("> scene " + EngineHost.ActiveScene);
                foreach (string text in Texts())
                    Console.WriteLine(">   " + text);
                return true;
            case "quit":
                return false;
            default:
                Console.WriteLine("> commands: click OBJECT [METHOD [ARG]], enter OBJECT, wait SECONDS, show, quit");
                return true;
        }
    }

    /// <summary>The newest active object of that name ("(Clone)" left off), else the newest showing that text.</summary>
    public static GameObject Find(string name)
    {
        GameObject[] active = EngineHost.LiveObjects().Where(g => g.activeInHierarchy).ToArray();
        GameObject found = active.LastOrDefault(g => g.name.Replace("(Clone)", "") == name)
            ?? active.LastOrDefault(g => g.GetComponents<Text>().Any(t => t.enabled && t.text == name));
        if (found == null)
        {
            throw new ArgumentException("no active object named " + name);
        }
        return found;
    }

    /// <summary>With a method, what a button's OnClick does (a public method, 0 or 1 argument); without, a
    /// pointer click, which goes to the nearest object up the hierarchy that handles it. One frame follows.</summary>
    public static void Click(string name, string method = null, string arg = null)
    {
        GameObject target = Find(name);
        if (method == null)
        {
            Transform t = target.transform;
            while (t.parent != null && t.GetComponent<IPointerClickHandler>() == null)
                t = t.parent;
            Collider hit = t.GetComponent<Collider>();
            if (hit != null && !hit.enabled)
                throw new ArgumentException(name + " cannot be tapped now (its collider is off)");
            foreach (IPointerClickHandler h in t.gameObject.GetComponents<IPointerClickHandler>())
                h.OnPointerClick(new PointerEventData());
        }
        else
        {
            Invoke(target, method, arg);
        }
        EngineHost.Frame();
    }

    static void Invoke(GameObject target, string method, string arg)
    {
        foreach (Component c in target.GetComponents<Component>())
        {
            MethodInfo m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
            if (m != null)
            {
                object[] values = null;
                if (arg != null)
                {
                    Type t = m.GetParameters()[0].ParameterType;
                    values = new[] { t.IsEnum ? Enum.Parse(t, arg) : Convert.ChangeType(arg, t, CultureInfo.InvariantCulture) };
                }
                m.Invoke(c, values);
                return;
            }
        }
        throw new ArgumentException(target.name + " has no method " + method);
    }

    public static void Enter(string name)
    {
        foreach (IPointerEnterHandler h in Find(name).GetComponents<IPointerEnterHandler>())
            h.OnPointerEnter(new PointerEventData());
        EngineHost.Frame();
    }

    /// <summary>Every active object's non-empty text, as "object: text".</summary>
    public static string[] Texts()
    {
        return EngineHost.LiveObjects().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.GetComponents<Text>().Where(t => t.enabled && t.text.Length > 0)
                .Select(t => g.name.Replace("(Clone)", "") + ": " + t.text))
            .ToArray();
    }
}
