// Test helper: loads a scene as play/ builds it, with the PlayerPrefs in a file of the test's own and
// what the game prints kept for the test to read.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Host
{
    /// <summary>
    /// One temp folder is used per test run, so real prefs are never touched.
    /// </summary>
    public static readonly string prefsFile = Path.Combine(Directory.CreateTempSubdirectory("games-tests").FullName, "playerprefs.json");
    static StringWriter output;

    /// <summary>
    /// The static constructor registers the scenes before the first Load.
    /// </summary>
    static Host() => Scenes.Register();

    /// <summary>Empties the PlayerPrefs (then runs setPrefs), loads the scene and runs its first frame.</summary>
    public static void Load(string scene, Action setPrefs = null)
    {
        PlayerPrefs.path = prefsFile;
        // The file is deleted and the prefs reloaded so nothing carries over from an earlier test.
        File.Delete(prefsFile);
        PlayerPrefs.Reload();
        setPrefs?.Invoke();
        // A fresh writer on each load means Printed holds only this load's output.
        Console.SetOut(output = new StringWriter());
        SceneManager.LoadScene(scene);
        Engine.Step();
    }

    public static string Printed => output.ToString();

    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name);

    public static T Find<T>() where T : Component => Engine.objects.Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);

    /// <summary>The screen pixel over a world point (the camera at 0, 0, 100 pixels a unit).</summary>
    public static void Click(Vector3 world) => Engine.Click(960 + 100 * world.x, 540 + 100 * world.y);
}
