// Test helper: starts the game as the host does (boot scene, frames), with prefs in memory, and
// keeps what the game prints.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
    public static readonly List<string> Lines = new List<string>();

    /// <summary>A fresh start: no objects, prefs as given, then the boot scene and its frames.</summary>
    public static void Boot(params (string key, int value)[] prefs)
    {
        Engine.Reset();
        Engine.output = line => Lines.Add(line);
        Lines.Clear();
        PlayerPrefs.UseFolder(null);
        foreach ((string key, int value) in prefs) PlayerPrefs.SetInt(key, value);
        Restart();
    }

    /// <summary>Starts again with the prefs kept, as a second launch of the app.</summary>
    public static void Restart()
    {
        Engine.Reset();
        Scenes.Register();
        Engine.Run(() => SceneManager.LoadScene("1.Loading"));
        Engine.Frames(10);
    }

    public static void Load(string scene)
    {
        Engine.Run(() => SceneManager.LoadScene(scene));
        Engine.Frames(1);
    }

    /// <summary>A tap on the object's button or event trigger, as the host makes it.</summary>
    public static void Click(Component target)
    {
        Engine.RunPendingStarts();
        IPointerClickHandler handler = target.GetComponents<IPointerClickHandler>().First();
        handler.OnPointerClick(new PointerEventData(null));
    }

    public static T Find<T>(string path) where T : Component
    {
        string[] names = path.Split('/');
        GameObject root = SceneManager.GetActiveScene().GetRootGameObjects().First(go => go.name == names[0]);
        Transform found = names.Length == 1 ? root.transform : root.transform.Find(string.Join("/", names.Skip(1)));
        return found.GetComponent<T>();
    }
}
