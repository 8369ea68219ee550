using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty world and empty PlayerPrefs, builds a scene with the host's own builders,
// then clicks, presses keys and runs frames as the host does.
public abstract class GameTest : IDisposable {
    protected GameTest() {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "game-tests-playerprefs.txt"));
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        StubStore.MarkPaid(null);
        UnityEngine.Random.InitState(1);
    }

    public void Dispose() => Engine.Reset();

    protected static void Load(int scene, string boss = "Slender") {
        Scenes.Register(boss);
        SceneManager.LoadScene(scene);
        Engine.Frame(Program.Step);
    }

    protected static void Click(string name) => Assert.True(Program.Click(name), "nothing to click named " + name);

    protected static void Key(KeyCode key) {
        Input.Press(key);
        Engine.Frame(Program.Step);
    }

    protected static void Wait(float seconds) => Program.Wait(seconds);

    protected static T Find<T>() where T : class => UnityEngine.Object.FindObjectOfType<T>();

    protected static string Screen() => Program.Show();

    // Runs frames until the condition holds, at most the given seconds.
    protected static bool WaitUntil(Func<bool> condition, float seconds) {
        for (var t = 0f; t < seconds && !condition(); t += Program.Step) Engine.Frame(Program.Step);
        return condition();
    }
}
