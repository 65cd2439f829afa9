using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The shared helper: a new run of the example at a scene, the player's commands, and what they leave.</summary>
static class Play
{
    /// <summary>A new run at that scene (MainMenu when null), with the saved values of earlier play as "Key=value".</summary>
    public static void Start(string scene, params string[] prefs) { Open(false, scene, prefs); }

    public static void Mobile(string scene, params string[] prefs) { Open(true, scene, prefs); }

    static void Open(bool mobile, string scene, string[] prefs)
    {
        Game.Setup(mobile);
        Random.InitState(7);
        foreach (string[] kv in prefs.Select(p => p.Split('=')))
            if (int.TryParse(kv[1], out int i)) PlayerPrefs.SetInt(kv[0], i);
            else if (float.TryParse(kv[1], out float f)) PlayerPrefs.SetFloat(kv[0], f);
            else PlayerPrefs.SetString(kv[0], kv[1]);
        Game.Start(scene);
    }

    public static void Run(params string[] commands)
    {
        foreach (string command in commands) Assert.Equal("", Game.Do(command));
    }

    public static GameObject Obj(string name) { return Engine.Objects().FirstOrDefault(g => g.name == name); }
    public static string Text(string name) { return Obj(name).GetComponent<Text>().text; }
    public static T Script<T>() { return Engine.Objects().Select(g => g.GetComponent<T>()).First(c => c != null); }
    public static string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }
}
