/*
 * Tests of single game parts outside the menu flow. LoadScene registers a builder for scene index
 * 9, loads it and runs one frame so the new objects start, beside the objects the menu keeps. The
 * tests then run frames with Wait and read fields, positions and PlayerPrefs.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PartsTests : GameTest
{
    /// <summary>Loads a scene of its own, beside the kept objects of the menu.</summary>
    static void LoadScene(Action build)
    {
        EngineHost.RegisterScene(9, build);
        SceneManager.LoadScene(9);
        EngineHost.Frame(Host.Step);
    }

    [Fact]
    public void HighScoreManagerKeepsATopFivePerWorldInPlayerPrefs()
    {
        Game._world = 2;
        var scores = new HighScoreManager();
        scores.LoadScores(2);
        // Six scores go in; the lowest, 50, falls off the list of five.
        foreach (int d in new[] { 300, 100, 500, 200, 400, 50 }) scores.AddNewScore(d, "p" + d);

        // A second manager reads the scores back, which shows they were saved and not only kept in
        // memory.
        var again = new HighScoreManager();
        again.LoadScores(2);
        Assert.Equal(new[] { 500, 400, 300, 200, 100 }, new[] { 1, 2, 3, 4, 5 }.Select(i => again.GetPlayerInfo(i)._distance));
        Assert.Equal("p500", again.GetPlayerInfo(1)._name);
        // Key pd21 is world 2, rank 1, and holds the name and the distance split by two bars.
        Assert.Equal("p500||500", PlayerPrefs.GetString("pd21"));
        again.LoadScores(1);
        // World 1 has no scores, so its rows read "-".
        Assert.Equal("-", again.GetPlayerInfo(1)._name);
    }

    [Fact]
    public void FadeOutTextFadesAfterAWaitAndResets()
    {
        FadeOutText fade = null;
        LoadScene(() => { fade = new GameObject("Fade", typeof(Text)).AddComponent<FadeOutText>(); fade._fadeSpeed = 2; });
        Text text = fade.GetComponent<Text>();
        Assert.Equal(0, text.color.a);
        fade.StartFade();
        Wait(0.45f);
        // The text stays fully shown while the wait before fading runs.
        Assert.Equal(1, text.color.a);
        Wait(0.3f);
        // With _fadeSpeed 2 the alpha falls about 0.5 in a quarter second, so at 0.75 s it is
        // between 0.4 and 0.7.
        Assert.InRange(text.color.a, 0.4f, 0.7f);
        Wait(0.5f);
        Assert.True(text.color.a <= 0);
        fade.StartFade();
        // Reset right after StartFade stops the fade and leaves the text hidden at alpha 0.
        fade.Reset();
        Wait(1);
        Assert.Equal(0, text.color.a);
    }

    [Fact]
    public void CrossSpinsAndMovesAndLevelHandlerSpawnsBlocks()
    {
        CrossHandler cross = null;
        LoadScene(() =>
        {
            cross = new GameObject("Cross").AddComponent<CrossHandler>();
            cross._speed = 2;
            cross.transform.Rotate(0, 0, 90);
            new GameObject("Level").AddComponent<LevelHandler>()._block =
                EngineHost.Prefab(new GameObject("Block", typeof(BlockHandler))).transform;
        });
        Wait(1.05f);
        // At _speed 2 the cross moves left about 2 units a second: 1.05 s gives x ≈ -2.1 and y
        // stays 0.
        Assert.Equal(-2.1f, cross.transform.position.x, 1);
        Assert.Equal(0, cross.transform.position.y, 3);
        // It turns from 90 to 195 degrees, 105 degrees in 1.05 s, about 100 a second.
        Assert.Equal(195, cross.transform.eulerAngles.z, 0);
        // Spawned blocks are named rock and placed at the scene root.
        BlockHandler block = GameObject.Find("/rock").GetComponent<BlockHandler>();
        Assert.InRange(block.transform.position.y, -5, 5);
        // A block's speed is a whole number from 1 to 9.
        Assert.Equal(Math.Round(block._speed), block._speed);
        Assert.InRange(block._speed, 1, 9);
    }

    [Fact]
    public void ResetButtonRemovesItsObjectAndTheDemoUtilityTakesAScreenshot()
    {
        LoadScene(() =>
        {
            new GameObject("Reset").AddComponent<ResetButton>();
            new GameObject("Demo").AddComponent<VoxelBusters.NativePlugins.Demo.Utility>();
        });
        Wait(0.1f);
        // The reset button removes its own object within 0.1 s; the demo object stays.
        Assert.Null(GameObject.Find("/Reset"));
        Assert.NotNull(GameObject.Find("/Demo"));
        string path = VoxelBusters.NativePlugins.Demo.Utility.GetScreenshotPath();
        Assert.Equal(Path.Combine(Application.persistentDataPath, "Screenshot.png"), path);
        // The screenshot goes to Screenshot.png in the persistent data folder and the file exists.
        Assert.True(File.Exists(path));
    }
}
