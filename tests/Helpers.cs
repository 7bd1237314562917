using System;
using System.IO;
using System.Reflection;
using Pelnovan;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Helpers
{
    /// <summary>
    /// Registers a scene, loads it and runs its first frame.
    /// </summary>
    public static void Load(string name, Action build)
    {
        Engine.persistentDataPath = Path.Combine(Path.GetTempPath(), "program-tests-" + Guid.NewGuid().ToString("N"));
        Engine.AddScene(name, build);
        SceneManager.LoadScene(name);
        Engine.Step();
    }

    /// <summary>
    /// The example's day0 scene with extra objects, its first frame run.
    /// </summary>
    public static void Day0(Action extra = null)
    {
        Scenes.Register();
        State.ResetGame(null);
        Load("day0", () =>
        {
            Scenes.Day0();
            extra?.Invoke();
        });
    }

    public static Transform Playa { get { return GameObject.Find("playa").transform; } }

    /// <summary>
    /// The rotation is within half a degree of the given Euler angles.
    /// </summary>
    public static void Turned(Quaternion rotation, float x, float y, float z)
    {
        Assert.InRange(Quaternion.Angle(Quaternion.Euler(x, y, z), rotation), 0, 0.5f);
    }

    public static void Click(string name)
    {
        GameObject.Find(name).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
    }

    /// <summary>
    /// Runs frames until the condition holds; wall-clock waits (Task.Delay) get time to pass.
    /// </summary>
    public static void Until(Func<bool> condition)
    {
        var deadline = DateTime.Now.AddSeconds(10);
        while (!condition())
        {
            Assert.True(DateTime.Now < deadline, "timed out");
            System.Threading.Thread.Sleep(2);
            Engine.Step();
        }
    }

    public static void Press(KeyCode key)
    {
        Engine.SetKey(key, true);
        Engine.Step();
        Engine.SetKey(key, false);
        Engine.Step();
    }
}
