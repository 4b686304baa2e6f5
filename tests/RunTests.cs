/*
 * Run tests: each starts a run from the menu with StartRun, makes the ship safe with Immortal
 * where only movement is tested, and drives touches, swipes and frames through the host. Crashes
 * are made by putting a pool rock on the ship, and CrashAndFall then steps frames until the
 * continue offer or the result opens. The tests check ship upgrades, movement limits, distance and
 * levels, coin values, the crash, continue, countdown and result flow, records, score reports and
 * pause.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RunTests : GameTest
{
    static ShipBase ShipScript => Ship.GetComponent<ShipBase>();

    static void Immortal() => ShipScript._immortal = true;

    /// <summary>Crashes the ship and lets it fall until the continue offer or the result opens.</summary>
    static void CrashAndFall()
    {
        PutRockOnShip();
        // At most 600 frames, ten seconds in the test's 60 frames per second, so a fall that never
        // ends fails the test instead of hanging.
        for (int i = 0; i < 600 && !Shown("/Canvas/InGameMenu/ContinueDialog") && !Shown("/Canvas/InGameMenu/ResultDialog"); i++)
            EngineHost.Frame(Host.Step);
    }

    [Fact]
    public void AStartedRunHasTheChosenShipWithItsUpgradesGameMusicAndTheRecordMessage()
    {
        // All three go to ship 1, the ship StartRun picks by default.
        Game.SetCurrentShipSize(5);
        Game.SetCurrentShipSpeed(4);
        Game.SetCurrentShipView(5);
        PlayerPrefs.SetFloat("rec1", 1200);
        StartRun();
        Assert.Equal(1, Game._shipIndex);
        Assert.Equal(GameManager.GameState.running, Game._gameState);
        // Size 5 gives a scale of 0.75 + (5 + 1) / 11.
        Assert.Equal(0.75f + 6 / 11f, Ship.localScale.x, 4);
        Assert.Equal(18, ShipScript._rotateSpeed);
        Assert.Equal(-7f, Ship.position.x, 4);
        Assert.Equal("GameMusic", BackgroundMusics.Instance.audSource.clip.name);
        Assert.EndsWith("Ads: banner hidden", Printed.ToString().Trim());
        // Level length is 500 m, so a 1200 m record lies in level 3: 1200 / 500 = 2.4.
        Assert.Equal("Record: 1200 in Level: 3", TextOf("/Canvas/InGameMenu/GameStartText"));
    }

    [Fact]
    public void ShipsThreeAndFourTakeTheirOwnSpeedRulesAndShipTwoOneArrow()
    {
        // The ship index is set before the speed so speed 4 is stored for ship 3, not ship 1.
        Game._shipIndex = 3;
        Game.SetCurrentShipSpeed(4);
        StartRun(3);
        var ufo = Ship.GetComponent<UfoShipController>();
        Assert.Equal(9, ufo._ySpeed);
        Assert.Equal(4, ufo._maxSpeed);
        // Ship 4 is chosen back in the menu before its speed is set, for the same reason.
        Run("call /Canvas/InGameMenu PauseGame", "call /Canvas/InGameMenu GoToMenu", "call /Canvas SelectShip 4");
        Game.SetCurrentShipSpeed(3);
        Run("call /Canvas UI_StartGame");
        Assert.Equal(7, ShipScript._rotateSpeed);
        Assert.True(Shown("/Canvas/InGameMenu/DownArrowImage"));
        Run("call /Canvas/InGameMenu PauseGame", "call /Canvas/InGameMenu GoToMenu");
        StartRun(2);
        Assert.False(Shown("/Canvas/InGameMenu/DownArrowImage"));
        // Ship 2 shows only the up arrow, at x 686.
        Assert.Equal(686f, Get<RectTransform>("/Canvas/InGameMenu/UpArrowImage").anchoredPosition.x);
    }

    [Fact]
    public void ShipOneTiltsWithSmokeAndEnginePitchAndStaysOnScreen()
    {
        StartRun(1);
        Immortal();
        // A left touch makes ship 1 climb, tilt up and raise the engine pitch.
        Run("touch left");
        Wait(0.5f);
        Assert.True(Ship.position.y > 0.3f);
        Assert.InRange(Ship.eulerAngles.z, 1, 45);
        Assert.True(Ship.GetComponent<AudioSource>().pitch > 1);
        Assert.Contains(GameObject.Find("/Pools/ShipSmokePool").transform.Cast<Transform>(), t => t.gameObject.activeSelf);
        Wait(4);
        // The height is held at 4.7 at the top and -4.7 at the bottom.
        Assert.Equal(4.7f, Ship.position.y);
        Run("release", "touch right");
        Wait(6);
        Assert.Equal(-4.7f, Ship.position.y);
    }

    [Fact]
    public void ShipTwoClimbsOnAnyTouchAndSinksWhenReleased()
    {
        StartRun(2);
        Immortal();
        // Ship 2 climbs on a right touch as well as on a left one.
        Run("touch right");
        Wait(1);
        float high = Ship.position.y;
        Assert.True(high > 0.5f);
        Run("release");
        Wait(3);
        Assert.True(Ship.position.y < high);
    }

    [Fact]
    public void ShipThreeAcceleratesUpAndDown()
    {
        StartRun(3);
        Immortal();
        Run("touch left");
        Wait(0.5f);
        // Ship 3 goes up on a left touch, then down on a right one until it stops at -4.7.
        Assert.True(Ship.position.y > 0.2f);
        Run("touch right");
        Wait(2);
        Assert.True(Ship.position.y < 0);
        Wait(5);
        Assert.Equal(-4.7f, Ship.position.y);
    }

    [Fact]
    public void ShipFourTurnsByStepsAndMovesWhenSomethingIsAhead()
    {
        StartRun(4);
        Immortal();
        Transform arrow = Ship.Find("ArrowSprite");
        // The arrow starts at 270 degrees; a right touch turns it one step to 180, and a second
        // touch leaves it there.
        Assert.Equal(270, arrow.eulerAngles.z, 3);
        Run("touch right", "release");
        Assert.Equal(180, arrow.eulerAngles.z, 3);
        Run("touch right", "release");
        Assert.Equal(180, arrow.eulerAngles.z, 3);
        GameObject rock = PutRockOnShip();
        // A rock 3 units in front of the ship makes ship 4 move down out of its way.
        rock.transform.position = Ship.position + new Vector3(3, 0);
        float y = Ship.position.y;
        Wait(0.5f);
        Assert.True(Ship.position.y < y);
    }

    [Fact]
    public void ShipFiveFollowsSwipesWithinItsBox()
    {
        StartRun(5);
        Immortal();
        // Screen coordinates: an up swipe takes the ship to the top, 4.7.
        Run("swipe 600 300 600 500");
        Wait(2);
        Assert.Equal(4.7f, Ship.position.y);
        Run("swipe 600 300 100 300");
        Wait(2);
        // Left and right swipes stop at x -7 and x -5, the sides of ship 5's box.
        Assert.Equal(-7f, Ship.position.x, 3);
        Run("swipe 100 300 900 300");
        Wait(2);
        Assert.Equal(-5f, Ship.position.x, 3);
    }

    [Fact]
    public void DistanceObstaclesAndLevelsAdvanceAndWorldThreeAddsBlocks()
    {
        StartRun(1, 3);
        Immortal();
        Wait(2);
        float distance = Mathf.Ceil(Get<ObjectSpawner>("/ObjectSpawner").GetDistance());
        // About 10 m a second: 2 s gives 20 to 21 m, and its share of a 500 m level is the
        // progress fill.
        Assert.InRange(distance, 20, 21);
        Assert.Equal($"({distance} / 0) 0", TextOf("/Canvas/DistanceText"));
        Assert.Equal(distance / 500f, Get<Image>("/Canvas/ProgressImage/DistanceProgressImage").fillAmount, 3);
        var obstacles = GameObject.Find("/ObjectSpawner/ObstaclePool").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
        Assert.NotEmpty(obstacles);
        // World 3's obstacles are comets named rock, and it also places a BlockHandler block named
        // rock at the scene root.
        Assert.All(obstacles, t => Assert.Equal("rock", t.name));
        Assert.All(obstacles, t => Assert.NotNull(t.GetComponent<CometController>()));
        Assert.NotNull(GameObject.Find("/rock").GetComponent<BlockHandler>());

        // 49 s is just short of 500 m, still level 1; 1.1 s more passes 500 m and level 2 starts.
        Wait(47);
        Assert.Equal("Level: 1", TextOf("/Canvas/ProgressImage/Text"));
        Wait(1.1f);
        Assert.Equal("Level: 2", TextOf("/Canvas/ProgressImage/Text"));
        Assert.Equal("Level: 1 Completed!", TextOf("/Canvas/InfoText"));
    }

    [Fact]
    public void LevelThreeBlocksAreOnlyInWorldThree()
    {
        StartRun(1, 1);
        Wait(3);
        // In world 1 no level 3 handler and no block show up.
        Assert.Null(GameObject.Find("/Level3Handler"));
        Assert.Null(GameObject.Find("/rock"));
    }

    [Fact]
    public void CoinValuesStepEveryTwentyCoinsAndAFastCoinIsWorthOneStepMore()
    {
        StartRun(1, 1);
        Immortal();
        Transform pool = GameObject.Find("/ObjectSpawner/CoinPool").transform;
        var spawned = new List<(int value, float speed)>();
        var flying = new HashSet<Transform>();
        // 49 × 60 frames, 49 s; each coin is counted once when it turns active and leaves the set
        // when it turns inactive, so a pooled coin counted again is a new spawn.
        for (int frame = 0; frame < 49 * 60; frame++)
        {
            EngineHost.Frame(Host.Step);
            foreach (Transform coin in pool)
            {
                if (!coin.gameObject.activeSelf) flying.Remove(coin);
                else if (flying.Add(coin)) spawned.Add((coin.GetComponent<CoinController>()._value, coin.GetComponent<CoinController>()._speed));
            }
        }
        int[] steps = { 5, 10, 25, 50 };
        Assert.True(spawned.Count >= 40);
        for (int n = 1; n <= spawned.Count; n++)
        {
            // Coin n, from 1, is on step 0 below 20, step 1 below 39, step 2 below 58, then step
            // 3.
            int step = n < 20 ? 0 : n < 39 ? 1 : n < 58 ? 2 : 3;
            // A coin faster than 8 moves up one step, at most step 3: the 25th coin at speed 9 is
            // step 1 + 1 = 2, worth 25.
            Assert.Equal(steps[Math.Min(3, step + (spawned[n - 1].speed > 8 ? 1 : 0))], spawned[n - 1].value);
        }
    }

    [Fact]
    public void CollectingACoinAddsItsValueToTheMoneyAndThePanel()
    {
        Game.ChangeMoney(7);
        StartRun();
        Immortal();
        Wait(2.5f);
        CoinController coin = GameObject.Find("/ObjectSpawner/CoinPool").transform.Cast<Transform>()
            .First(t => t.gameObject.activeSelf).GetComponent<CoinController>();
        // The coin is moved onto the ship so the next frames collect it.
        coin.transform.position = Ship.position;
        Wait(0.1f);
        Assert.True(coin._collected);
        Assert.True(coin.goShinyStarsParticle.activeSelf);
        int money = 7 + coin._value;
        Assert.Equal(money, Game._money);
        Assert.Equal(money.ToString(), TextOf("/Canvas/MoneyPanel/Money"));
        Assert.Equal(money, PlayerPrefs.GetInt("mn"));
        Wait(0.1f);
        // A tenth of a second later the money has not changed, so a coin is counted only once.
        Assert.Equal(money, Game._money);
    }

    [Fact]
    public void ARockHitExplodesBurnsAndFallsThenTheContinueOfferOpens()
    {
        StartRun();
        Wait(1);
        Vector3 hit = Ship.position;
        PutRockOnShip();
        // The hit sets the crashing state at once, with the explosion at the hit height and a fire
        // attached to the ship.
        Assert.Equal(GameManager.GameState.crashedGoingDown, Game._gameState);
        GameObject explosion = GameParticles.Instance.goExplosion;
        Assert.True(explosion.activeSelf);
        Assert.Equal(hit.y, explosion.transform.position.y, 3);
        Assert.NotNull(Ship.Find("FirePrefab(Clone)"));
        Wait(0.5f);
        Assert.True(Ship.position.y < hit.y);
        // The continue offer waits until the ship has fallen.
        Assert.False(Shown("/Canvas/InGameMenu/ContinueDialog"));
        CrashAndFall();
        Assert.True(Ship.position.y < -6);
        Assert.Equal(GameManager.GameState.waitingForRestart, Game._gameState);
        Assert.Equal("5", TextOf("/Canvas/InGameMenu/ContinueDialog/Countdown"));
        // The result dialog is inactive, so its text is reached through Transform.Find, as
        // GameObject.Find skips inactive objects.
        Assert.Equal("0 $", Get<Transform>("/Canvas/InGameMenu").Find("ResultDialog/MoneyCollected").GetComponent<Text>().text);
    }

    [Fact]
    public void TheCountdownRunsFromFiveToZeroAndThenGivesUp()
    {
        StartRun();
        CrashAndFall();
        var counts = new List<string>();
        for (int i = 0; i < 5; i++)
        {
            counts.Add(TextOf("/Canvas/InGameMenu/ContinueDialog/Countdown"));
            // Just over a second per sample reads each number of the countdown once.
            Wait(1.01f);
        }
        Assert.Equal(new[] { "5", "4", "3", "2", "1" }, counts);
        // After 1 the offer closes, the result opens and the state is crashed.
        Wait(0.1f);
        Assert.False(Shown("/Canvas/InGameMenu/ContinueDialog"));
        Assert.True(Shown("/Canvas/InGameMenu/ResultDialog"));
        Assert.Equal(GameManager.GameState.crashed, Game._gameState);
    }

    [Fact]
    public void ContinuingPutsTheShipBackBlinkingAndImmuneAndIsOfferedOnce()
    {
        StartRun();
        Wait(1);
        Vector3 hit = Ship.position;
        CrashAndFall();
        // Continuing plays reward video 1, then the reward is claimed to go on.
        Run("call /Canvas/InGameMenu ContinueGameButton");
        Assert.Contains("Ads: reward video 1 watched", Printed.ToString());
        Assert.False(Shown("/Canvas/InGameMenu/ContinueDialog"));
        Run("call /Canvas/InGameMenu ClaimContinueGameReward");
        Assert.False(Shown("/Canvas/InGameMenu/RewardDialog"));
        Assert.Equal(GameManager.GameState.running, Game._gameState);
        // The ship comes back at the height where it was hit.
        Assert.Equal(hit.y, Ship.position.y, 3);
        Assert.True(ShipScript._immortal);
        Wait(0.05f);
        Assert.Null(Ship.Find("FirePrefab(Clone)"));
        Wait(0.1f);
        // While it blinks the ship is invisible at times and rocks don't crash it.
        Assert.Equal(0, Ship.GetComponent<SpriteRenderer>().color.a);
        PutRockOnShip();
        Assert.Equal(GameManager.GameState.running, Game._gameState);
        // After about 3 s immunity ends and the ship is fully visible.
        Wait(3.2f);
        Assert.False(ShipScript._immortal);
        Assert.Equal(1, Ship.GetComponent<SpriteRenderer>().color.a);

        CrashAndFall();
        // The second crash goes straight to the result; continue is offered once a run.
        Assert.False(Shown("/Canvas/InGameMenu/ContinueDialog"));
        Assert.True(Shown("/Canvas/InGameMenu/ResultDialog"));
        Wait(0.5f);
        Assert.False(Shown("/Canvas/InGameMenu/ResultDialog/HighScorePanel/UpdateIcon"));
        Assert.Equal("1.", TextOf("/Canvas/InGameMenu/ResultDialog/HighScorePanel/UserRank"));
    }

    [Fact]
    public void TheResultShowsDistanceRecordCoinsAndTheTopListAndReportsScoreAndAchievements()
    {
        Game.ChangeMoney(3);
        StartRun();
        Wait(3);
        Get<ObjectSpawner>("/ObjectSpawner")._nextLevelKerroin = 10;
        CrashAndFall();
        Run("call /Canvas/InGameMenu SkipContinueButton");
        Wait(0.5f);
        Assert.False(Shown("/Canvas/InGameMenu/ResultDialog/HighScorePanel/UpdateIcon"));
        int distance = (int)Mathf.Ceil(Get<ObjectSpawner>("/ObjectSpawner").GetDistance());
        // The result shows the distance rounded up, and it is saved as both the world 1 record and
        // the ship 1 world 1 record.
        Assert.Equal(distance + " m", TextOf("/Canvas/InGameMenu/ResultDialog/Distance"));
        Assert.Equal("New Record!", TextOf("/Canvas/InGameMenu/ResultDialog/NewRecordText"));
        Assert.Equal("0 $", TextOf("/Canvas/InGameMenu/ResultDialog/MoneyCollected"));
        Assert.Equal(distance, PlayerPrefs.GetFloat("rec1"));
        Assert.Equal(distance, PlayerPrefs.GetFloat("rec11"));
        Assert.Contains($"GameServices: score {distance} reported to Ship1World1", Printed.ToString());
        Assert.Contains("GameServices: achievement World1Master at 100%", Printed.ToString());
        // The only score in the stub's store is the local player's, so row 1 is that player and
        // row 2 is hidden.
        Assert.Equal(Environment.UserName, TextOf("/Canvas/InGameMenu/ResultDialog/HighScorePanel/LoggedIn/Row1/User"));
        Assert.Equal(distance.ToString(), TextOf("/Canvas/InGameMenu/ResultDialog/HighScorePanel/LoggedIn/Row1/Value"));
        Assert.Equal("1.", TextOf("/Canvas/InGameMenu/ResultDialog/HighScorePanel/UserRank"));
        Assert.False(Shown("/Canvas/InGameMenu/ResultDialog/HighScorePanel/LoggedIn/Row2"));

        // Restarting reloads scene 1 with the new record, which lies in level 1.
        Run("call /Canvas/InGameMenu RestartLevel");
        Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(GameManager.GameState.running, Game._gameState);
        Assert.Equal($"Record: {distance} in Level: 1", TextOf("/Canvas/InGameMenu/GameStartText"));
        CrashAndFall();
        // Two presses leave the result for the menu, scene 0, where the new world record shows.
        Run("key Escape", "key Escape");
        Assert.Equal(0, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(distance.ToString(), TextOf("/Canvas/WorldRecord"));
    }

    [Fact]
    public void BeatingOnlyTheShipRecordSaysSoAndKeepsTheWorldRecord()
    {
        // The world 1 record, 1000, is too high to beat in a short run; the ship 2 record, 5, is
        // not.
        PlayerPrefs.SetFloat("rec1", 1000);
        PlayerPrefs.SetFloat("rec12", 5);
        StartRun(2);
        Wait(1);
        CrashAndFall();
        Run("call /Canvas/InGameMenu SkipContinueButton");
        // Only the ship record is replaced; the world record stays 1000.
        Assert.Equal("New ship Record!", TextOf("/Canvas/InGameMenu/ResultDialog/NewRecordText"));
        Assert.Equal(1000, PlayerPrefs.GetFloat("rec1"));
        Assert.True(PlayerPrefs.GetFloat("rec12") > 5);
        Assert.Equal("New Record!", TextOf("/Canvas/InfoText"));
    }

    [Fact]
    public void SignedOutARunReportsNoScoreAndTheTopListAsksToSignIn()
    {
        Run("call /Canvas GooglePlaySignOut");
        StartRun();
        CrashAndFall();
        Run("call /Canvas/InGameMenu SkipContinueButton");
        // Signed out, no score is sent and the top list shows the sign-in panel.
        Assert.DoesNotContain("reported", Printed.ToString());
        Assert.True(Shown("/Canvas/InGameMenu/ResultDialog/HighScorePanel/LoggedOut"));
        Assert.False(Shown("/Canvas/InGameMenu/ResultDialog/HighScorePanel/LoggedIn"));
    }

    [Fact]
    public void PauseStopsTheRunUntilResumedAndNoAddLetsTheShipFall()
    {
        StartRun();
        Wait(1);
        Run("call /Canvas/InGameMenu PauseGame");
        Assert.Equal(GameManager.GameState.paused, Game._gameState);
        // Pause sets time scale 0, so the distance stops.
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("/Canvas/InGameMenu/PauseDialog"));
        string distance = TextOf("/Canvas/DistanceText");
        Wait(2);
        Assert.Equal(distance, TextOf("/Canvas/DistanceText"));
        // Escape resumes a paused run and pauses a running one.
        Run("key Escape");
        Assert.Equal(GameManager.GameState.running, Game._gameState);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown("/Canvas/InGameMenu/PauseDialog"));
        Run("key Escape");
        Assert.Equal(GameManager.GameState.paused, Game._gameState);

        // NoAdd ends the paused run as a crash and sets time scale back to 1 so the ship can fall.
        Run("call /Canvas/InGameMenu NoAdd");
        Assert.Equal(GameManager.GameState.crashedGoingDown, Game._gameState);
        Assert.Equal(1, Time.timeScale);
        Wait(4);
        Assert.True(Shown("/Canvas/InGameMenu/ContinueDialog"));
    }

    [Fact]
    public void EscapeInARunClaimsTheRewardThenSkipsTheContinueThenLeavesTheResult()
    {
        StartRun();
        CrashAndFall();
        // In the reward dialog Escape claims the reward and the run goes on.
        Run("call /Canvas/InGameMenu ContinueGameButton", "key Escape");
        Assert.Equal(GameManager.GameState.running, Game._gameState);
        Assert.False(Shown("/Canvas/InGameMenu/RewardDialog"));
        // The state is set by hand so the continue offer can be opened again directly.
        Game._gameState = GameManager.GameState.crashedGoingDown;
        Run("call /Canvas/InGameMenu OpenContinueDlg", "key Escape");
        // In the continue offer Escape skips it and opens the result.
        Assert.False(Shown("/Canvas/InGameMenu/ContinueDialog"));
        Assert.True(Shown("/Canvas/InGameMenu/ResultDialog"));
        // In the result Escape leaves for the menu, scene 0.
        Run("key Escape");
        Assert.Equal(0, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }
}
