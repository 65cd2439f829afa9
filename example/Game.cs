// The player's commands: each passes its input to the engine and then plays one frame, except wait,
// which plays its frames, and show, which only prints.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
    const float Step = 1f / 60f;

    /// <summary>A new run: the build list and the assets, with the phone build's scripts when mobile is set.</summary>
    public static void Setup(bool mobile)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.Reset();
        Scenes.Build(mobile);
    }

    /// <summary>Loads the scene given by name or build index (0 when none is given).</summary>
    public static void Start(string scene)
    {
        if (int.TryParse(scene ?? "0", out int index)) SceneManager.LoadScene(index);
        else SceneManager.LoadScene(scene);
        Engine.Frame(Step);
    }

    /// <summary>Runs one command line and returns what it prints.</summary>
    public static string Do(string line)
    {
        string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        string arg = words.Length > 1 ? words[1] : null, name = words.Length > 2 ? words[2] : null;
        try
        {
            switch (words.FirstOrDefault())
            {
                case null: return "";
                case "wait":
                    for (int i = (int)System.Math.Round(float.Parse(arg) * 60); i > 0 && !Application.quit; i--) Engine.Frame(Step);
                    return "";
                case "press": Input.SetButton(true); break;
                case "release": Input.SetButton(false); break;
                case "drag":
                    // The pointer starts where the last click left it, over the UI, and leaves it as it moves.
                    Input.Drag(float.Parse(arg));
                    Engine.Frame(Step);
                    EventSystem.pointerOverUI = false;
                    return "";
                case "key" when arg == "escape": Input.PressEscape(); break;
                case "click": Click(arg, name); EventSystem.pointerOverUI = true; break;
                case "hit": case "enter": case "leave": Contact(words[0], arg, name); break;
                case "drift": Find(null).GetComponent<RCC_CarControllerV3>().driftingNow = arg == "on"; break;
                case "show": return Show();
                default: return "unknown command: " + line;
            }
        }
        catch (System.Exception e)
        {
            return "error: " + e.Message;
        }
        Engine.Frame(Step);
        return "";
    }

    /// <summary>The object of that name, or the player's car when no name is given.</summary>
    static GameObject Find(string name)
    {
        return Engine.Objects().FirstOrDefault(g => name == null ? g.CompareTag("Player") : g.name == name)
            ?? throw new KeyNotFoundException("no active " + (name ?? "player's car"));
    }

    /// <summary>A UI button: the public method of the active script of that type, with its argument.</summary>
    static void Click(string target, string arg)
    {
        string[] parts = target.Split('.');
        System.Type type = typeof(GameManager).Assembly.GetType(parts[0]) ?? throw new KeyNotFoundException("no script " + parts[0]);
        Component script = Engine.Objects().Select(g => g.GetComponent(type)).FirstOrDefault(c => c is Behaviour b && b.enabled)
            ?? throw new KeyNotFoundException("no active " + parts[0]);
        MethodInfo method = type.GetMethod(parts[1]) ?? throw new KeyNotFoundException("no method " + target);
        System.Type p = method.GetParameters().Select(x => x.ParameterType).FirstOrDefault();
        object value = p == typeof(int) ? int.Parse(arg) : p == typeof(string) ? arg : p == null ? null : (object)Find(arg).GetComponent(p);
        try { method.Invoke(script, p == null ? null : new[] { value }); }
        catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
    }

    /// <summary>The car (or the named object) hits, enters or leaves the nearest active object with that tag.</summary>
    static void Contact(string verb, string tag, string name)
    {
        GameObject mover = Find(name);
        GameObject other = Engine.Objects().Where(g => g.CompareTag(tag))
            .OrderBy(g => Vector3.Distance(g.transform.position, mover.transform.position)).FirstOrDefault()
            ?? throw new KeyNotFoundException("no active " + tag);
        if (verb == "hit")
        {
            ContactPoint[] contacts = { new ContactPoint { point = other.transform.position } };
            mover.SendMessage("OnCollisionEnter", new Collision { gameObject = other, contacts = contacts });
            other.SendMessage("OnCollisionEnter", new Collision { gameObject = mover, contacts = contacts });
            return;
        }
        string message = verb == "enter" ? "OnTriggerEnter" : "OnTriggerExit";
        mover.SendMessage(message, other.GetComponent<Collider>());
        other.SendMessage(message, mover.GetComponent<Collider>());
    }

    static string Show()
    {
        List<string> lines = new List<string> { "scene " + SceneManager.GetActiveScene().name + ", screen " + Screen.orientation };
        List<string> others = new List<string>();
        foreach (GameObject g in Engine.Objects())
        {
            if (g.CompareTag("Player")) lines.Add("car " + g.name + " at " + g.transform.position);
            else if (g.GetComponent<Camera>() != null) lines.Add("camera " + g.name + " at " + g.transform.position + " looking along " + g.transform.forward);
            else if (g.GetComponent<Text>() is Text t) lines.Add("text " + g.name + ": " + t.text);
            else if (g.GetComponent<Slider>() is Slider s) lines.Add("slider " + g.name + ": " + s.value + " (" + s.minValue + " to " + s.maxValue + ")");
            else if (g.GetComponent<Button>() is Button b) lines.Add("button " + g.name + (b.interactable ? "" : ": not interactable"));
            else if (g.GetComponent<Image>() is Image i) lines.Add("image " + g.name + ": fill " + i.fillAmount);
            else others.Add(g.name);
        }
        lines.Add("objects: " + string.Join(", ", others.GroupBy(n => n).Select(n => n.Count() > 1 ? n.Key + " x" + n.Count() : n.Key)));
        lines.AddRange(PlayerPrefs.All.Select(p => "pref " + p.Key + " = " + p.Value));
        return string.Join("\n", lines);
    }
}
