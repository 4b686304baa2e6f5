using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the example host with its own PERSISTENT_DATA_PATH and captures what the
/// stand-ins print.</summary>
public abstract class GameTest : IDisposable
{
    readonly string m_dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    readonly TextWriter m_console = Console.Out;
    protected readonly StringWriter Printed = new StringWriter();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", m_dataPath);
        Console.SetOut(Printed);
        UnityEngine.Random.InitState(7);
        // Restart is also what tests call later to reopen the program on the data kept so far.
        Restart();
    }

    public void Dispose()
    {
        EngineHost.Reset();
        Console.SetOut(m_console);
        if (Directory.Exists(m_dataPath)) Directory.Delete(m_dataPath, true);
    }

    /// <summary>Ends the program and starts it again on the same data.</summary>
    protected static void Restart(bool debug = false)
    {
        EngineHost.Reset();
        Host.Start(debug);
    }

    /// <summary>
    /// Each command's output is kept and joined in order into one string.
    /// </summary>
    protected static string Run(params string[] commands) => string.Concat(Array.ConvertAll(commands, Host.Run));

    protected static void Wait(float seconds) => Host.Frames(seconds);

    protected static void StartRun(int ship = 1, int world = 1) =>
        Run($"call /Canvas SelectShip {ship}", $"call /Canvas SelectWorld {world}", "call /Canvas UI_StartGame");

    /// <summary>Puts a rock from the world's pool where the ship is.</summary>
    protected static GameObject PutRockOnShip()
    {
        GameObject rock = Get<ObjectPooler>("/ObjectSpawner/ObstaclePool").GetPooledObject();
        rock.name = "rock";
        rock.transform.position = Ship.position;
        rock.SetActive(true);
        // One host frame runs so the rock's contact with the ship is handled before the caller
        // checks the result.
        EngineHost.Frame(Host.Step);
        return rock;
    }

    protected static GameManager Game => GameManager._instance;
    /// <summary>
    /// Gives null when no ship is in the scene.
    /// </summary>
    protected static Transform Ship => GameObject.Find("/Ship")?.transform;
    protected static T Get<T>(string path) => GameObject.Find(path).GetComponent<T>();
    protected static string TextOf(string path) => Get<Text>(path).text;
    /// <summary>
    /// GameObject.Find skips inactive objects, so a hidden dialog reads as not shown.
    /// </summary>
    protected static bool Shown(string path) => GameObject.Find(path) != null;
}
