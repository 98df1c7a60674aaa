/*
 * Plays the console host's commands against the scene Program.Build makes and checks the objects
 * and saved prefs that result. Each test clears the prefs and builds a chosen level through Begin,
 * then drives it with Program.Run, so frames advance only on wait, key and the build's own frame.
 * Console output is captured so the Appodeal log lines can count interstitial shows. The engine,
 * the prefs and the ad state are static and shared between tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the scene that the start builds, from an empty scene and empty prefs, with the
/// commands of the start.
/// </summary>
public class GameTests
{
    readonly StringWriter log = new StringWriter();

    public GameTests()
    {
        // xUnit makes a new instance for each test, so each test's log starts empty.
        Console.SetOut(log);
    }

    /// <summary>
    /// Split yields one more piece than there are matches: two shows give three pieces, so 2. Shows
    /// with no ad loaded count too.
    /// </summary>
    int Interstitials => log.ToString().Split("show interstitial").Length - 1;
    /// <summary>
    /// Killed enemies are deactivated and waves not yet started are hidden, so neither counts.
    /// </summary>
    static int Standing => Object.FindObjectsOfType(typeof(TerroristController)).Length;
    static GamePlayController Hud => Object.FindObjectOfType<GamePlayController>();
    static GameUp Screen => Object.FindObjectOfType<GameUp>();

    static uh_LevelManager.LevelSteps Begin(int level)
    {
        // Clears cash, XP, ReviewCount and every other saved value, so each test starts from
        // nothing.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt(Program.LevelKey, level);
        return Reload();
    }

    // As the start does on a scene load: the old scene goes and the saved level is built.
    static uh_LevelManager.LevelSteps Reload()
    {
        // Destroys every root object, then clears the request as Main does before building.
        SceneManager.LoadScene(Program.GamePlay);
        Engine.SceneToLoad = null;
        Program.Build();
        // These are the steps of the level the manager chose, at its currentLevel index.
        return uh_LevelManager.Instance.TotalLevel[uh_LevelManager.Instance.currentLevel].Level;
    }

    // Picks the gun and kills every enemy, a second apart so that each next wave stands, then lets
    // the results screen play out.
    static void Win()
    {
        Program.Run("gun");
        // Run returns a message once no enemy is active, which ends the loop. The second between
        // kills lets the next wave appear.
        while (Program.Run("kill") == null)
        {
            Program.Run("wait 1");
        }
        Program.Run("wait 8");
    }

    [Fact]
    public void GunButtonStartsTheSavedLevel()
    {
        var level = Begin(3);
        Program.Run("gun");
        // The gun puts the player on level 3's start point, (40, 0, 0), with only wave 1 shown.
        Assert.Equal(level.PlayerStartingPoint.position, FPSPlayer.Instance.transform.position);
        Assert.True(level.Enemies[0].activeInHierarchy);
        Assert.False(level.Enemies[1].activeInHierarchy);
        Assert.Equal(level.Enemies[0].transform.childCount, Standing);
        // The HUD counts both waves, 2 + 3 = 5, not just the wave that is standing.
        Assert.Equal(level.Enemies.Sum(e => e.transform.childCount).ToString(), Hud.enemyLeftText.text);
        Program.Run("wait 4");
        // Four seconds on, the player is about 3.5 units along z, short of wave 1's point at 5.
        Assert.InRange(FPSPlayer.Instance.transform.position.z, 3.4f, 3.6f);
    }

    [Fact]
    public void WavesRunInTurnToTheEndOfTheLevel()
    {
        var level = Begin(1);
        Program.Run("gun");
        Program.Run("kill");
        Program.Run("kill");
        // Wave 2 is still hidden 0.45 s after wave 1's last kill and shown by 0.55 s.
        Program.Run("wait 0.45");
        Assert.False(level.Enemies[1].activeInHierarchy);
        Program.Run("wait 0.1");
        var wave = Object.FindObjectsOfType(typeof(TerroristController)).Cast<TerroristController>().ToArray();
        Assert.Equal(level.Enemies[1].transform.childCount, wave.Length);
        Assert.Equal(wave.Length, Object.FindObjectOfType<DemoScript>().targets.Count);
        Program.Run("wait 1.9");
        // The wave's enemies become alerted between 2.45 and 2.55 s after wave 1's last kill.
        Assert.DoesNotContain(wave, e => e.alerted);
        Program.Run("wait 0.1");
        Assert.All(wave, e => Assert.True(e.alerted));
        foreach (var e in wave)
        {
            Program.Run("kill");
        }
        Assert.Equal("GameUp", PlayerPrefs.GetString("GameStatus"));
        // Level 1 has 2 + 3 = 5 enemies, and all of them were killed.
        Assert.Equal(5 * Hud.pointsPerEnemy, PlayerPrefs.GetInt("PlayerGameScore"));
        Assert.True(Screen);
    }

    [Theory]
    [InlineData(5, "2")]
    [InlineData(6, "4")]
    public void GrenadesDependOnTheLevel(int level, string grenades)
    {
        Begin(level);
        Assert.Equal(grenades, uh_LevelManager.Instance.gernade_text.text);
    }

    [Fact]
    public void KeyNStartsTheNextWaveAndTheStandingStayCounted()
    {
        var level = Begin(1);
        Program.Run("gun");
        Program.Run("kill");
        Program.Run("key N");
        Assert.True(level.Enemies[1].activeInHierarchy);
        // On level 1, one of wave 1's two enemies still stands and wave 2 adds three, giving 4.
        Assert.Equal(4, Standing);
        Assert.Equal(4, uh_LevelManager.Instance.TotalEnemyForCurrentStep);
        Assert.Equal("4", Hud.enemyLeftText.text);
    }

    [Theory]
    [InlineData(1, "GamePlay", 2)]
    [InlineData(10, "MainMenuNew", 10)]
    public void CollectCreditsTheRewardAndGoesOn(int level, string scene, int savedLevel)
    {
        // Level 1 goes on to the gameplay scene with level 2 saved. After level 10 the menu scene
        // is asked for and 10 stays saved.
        Begin(level);
        var hud = Hud;
        Win();
        int score = PlayerPrefs.GetInt("PlayerGameScore");
        Assert.Equal(score.ToString(), Screen.ScoreTxt.text);
        Assert.True(Screen.CollectButtton.activeSelf);
        Assert.Equal(hud.xpReward, PlayerPrefs.GetInt("XP"));
        Program.Run("click collectReward");
        Assert.Equal(hud.cashReward, PlayerPrefs.GetInt("Cash"));
        Assert.Equal(hud.goldReward, PlayerPrefs.GetInt("Gold"));
        Assert.Equal(score, PlayerPrefs.GetInt("Score"));
        Assert.False(PlayerPrefs.HasKey("GameStatus"));
        Assert.Equal(savedLevel, PlayerPrefs.GetInt(Program.LevelKey));
        Assert.Equal(scene, Engine.SceneToLoad);
    }

    [Theory]
    [InlineData(false, "failed! Video is not avilable.", 1)]
    [InlineData(true, "congrats! reward has been doubled.", 2)]
    public void DoubleRewardTakesAWatchedVideo(bool video, string message, int times)
    {
        // Without a loaded ad, the double fails and the rewards are credited once; the ad command
        // makes them credited twice.
        Begin(1);
        var hud = Hud;
        Win();
        int score = PlayerPrefs.GetInt("PlayerGameScore");
        if (video)
        {
            Program.Run("ad");
        }
        Program.Run("click doublerewardBtn");
        Assert.Equal(message, Screen.messageBox.GetComponent<Text>().text);
        Program.Run("click collectReward");
        Assert.Equal(hud.cashReward * times, PlayerPrefs.GetInt("Cash"));
        Assert.Equal(hud.goldReward * times, PlayerPrefs.GetInt("Gold"));
        Assert.Equal(score * times, PlayerPrefs.GetInt("Score"));
    }

    [Fact]
    public void LossContinueCreditsTheBonusAndTheScore()
    {
        Begin(1);
        Program.Run("lose 300 50");
        Program.Run("wait 5");
        Assert.Equal("300", Screen.ScoreTxt.text);
        Assert.Equal("50", Screen.BonusRewardCash.text);
        // The lost level's screen shows one interstitial within five seconds.
        Assert.Equal(1, Interstitials);
        Program.Run("click Continue");
        Assert.Equal(50, PlayerPrefs.GetInt("Cash"));
        Assert.Equal(300, PlayerPrefs.GetInt("Score"));
        Assert.False(PlayerPrefs.HasKey("GameStatus"));
        // Continue closes the results screen.
        Assert.False(Screen);
    }

    [Fact]
    public void InterstitialsArePacedAndTheThirdScreenBringsTheRatingPopup()
    {
        Begin(1);
        var seen = new List<(int interstitials, int reviewCount)>();
        for (int win = 0; win < 2; win++)
        {
            Win();
            Program.Run("click collectReward");
            seen.Add((Interstitials, PlayerPrefs.GetInt("ReviewCount")));
            Reload();
        }
        Program.Run("lose 300 50");
        Program.Run("wait 5");
        Program.Run("click Continue");
        seen.Add((Interstitials, PlayerPrefs.GetInt("ReviewCount")));
        Assert.Contains(Object.FindObjectsOfType(typeof(Text)), t => t.name == "popup(Clone)");
        Reload();
        Win();
        seen.Add((Interstitials, PlayerPrefs.GetInt("ReviewCount")));
        // For each screen, the pair holds the interstitials so far and the ReviewCount. The third
        // screen, a loss, leaves ReviewCount at 0 along with the rating popup, and the fourth
        // screen adds no interstitial.
        Assert.Equal(new[] { (1, 1), (2, 2), (3, 0), (3, 1) }, seen);
    }
}
