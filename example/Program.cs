// The start: builds the gameplay scene in code as the editor would wire it, then plays the commands
// read from standard input, one a line, and prints what the screen shows after each.
using System;
using System.Linq;
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Main parses one level, builds the scene and plays one command per input line. After a command
/// that asks for a scene load, Main reports the new scene and then either rebuilds the gameplay
/// scene or ends the run.
/// </summary>
public static class Program
{
    /// <summary>
    /// This is the name of the scene Main rebuilds by itself; a load of any other scene ends the
    /// run. Build also gives this name to the root object.
    /// </summary>
    public const string GamePlay = "GamePlay";
    /// <summary>
    /// ButtonClickActions.PlaGame and the tests write this same key, so the level saved there is
    /// the one Main prints and the next Build plays.
    /// </summary>
    public static string LevelKey => PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_Level";
    /// <summary>
    /// Each simulated frame lasts a sixtieth of a second, so one second of waiting is 60 steps.
    /// </summary>
    const float Frame = 1 / 60f;

    /// <summary>
    /// Returns 2 on bad arguments, and 0 when input ends or a scene other than gameplay is asked
    /// for.
    /// </summary>
    public static int Main(string[] args)
    {
        // The accepted range matches the ten levels Build creates.
        if (args.Length != 1 || !int.TryParse(args[0], out int level) || level < 1 || level > 10)
        {
            Console.WriteLine("usage: dotnet run --project example -- LEVEL   (LEVEL from 1 to 10)");
            return 2;
        }
        // The level is saved before Build because the level manager reads it when the scene wakes.
        PlayerPrefs.SetInt(LevelKey, level);
        Build();
        string line;
        // ReadLine gives null at the end of input, which ends the run with 0.
        while ((line = Console.ReadLine()) != null)
        {
            string said = Run(line);
            // SceneManager.LoadScene sets this after it has already destroyed every object, so the
            // scene must be rebuilt before any state is printed.
            string scene = Engine.SceneToLoad;
            if (scene != null)
            {
                Console.WriteLine("scene: " + scene + ", saved level " + PlayerPrefs.GetInt(LevelKey));
                // Winning the tenth level asks for MainMenuNew, which ends the run instead of
                // starting a rebuild.
                if (scene != GamePlay)
                {
                    return 0;
                }
                // The request is cleared first so the next command does not see it and rebuild
                // again.
                Engine.SceneToLoad = null;
                Build();
            }
            // A command's message replaces the state line, so a rejected command prints only its
            // reason.
            Console.WriteLine(said ?? State());
        }
        return 0;
    }

    /// <summary>
    /// Plays one command; returns what it has to say, or null when it was played.
    /// </summary>
    public static string Run(string line)
    {
        // Empty pieces are dropped, so extra spaces do no harm. A blank line has no first word and
        // falls through to unknown command.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w.FirstOrDefault())
        {
            case "gun":
                // Clicks the first active gun button; the tests show this starts the saved level's
                // first wave.
                Object.FindObjectOfType<DelegateHandler>().OnButtonClick();
                return null;
            case "kill":
                // Only active objects are found, so enemies in hidden waves and enemies already
                // killed are skipped.
                var enemy = Object.FindObjectOfType<TerroristController>();
                if (!enemy)
                {
                    return "no enemy standing";
                }
                // Hiding the enemy first keeps it out of every later search, so the next kill
                // takes a different enemy.
                enemy.gameObject.SetActive(false);
                uh_LevelManager.Instance.RemoveEnemy(enemy.gameObject);
                uh_LevelManager.Instance.EnemyDie();
                return null;
            // Input.GetKeyDown sees the key only during the single frame stepped right after the
            // press.
            case "key" when w.Length == 2 && Enum.TryParse(w[1], out KeyCode key):
                Engine.Press(key);
                Engine.Step(Frame);
                return null;
            case "wait" when w.Length == 2 && float.TryParse(w[1], out float seconds):
                // The frame count is rounded: wait 0.45 gives 27 steps and wait 1 gives 60. A
                // negative time steps nothing.
                for (int i = 0; i < Math.Round(seconds / Frame); i++)
                {
                    Engine.Step(Frame);
                }
                return null;
            case "ad":
                // Readies one rewarded video; the next show of that type uses it up and reports it
                // as watched to the end.
                Appodeal.MarkLoaded(Appodeal.REWARDED_VIDEO);
                return null;
            // Writes what a lost level leaves for the results screen, GameOver with the given
            // score and bonus, then opens that screen directly, which wakes its script.
            case "lose" when w.Length == 3 && int.TryParse(w[1], out int score) && int.TryParse(w[2], out int bonus):
                PlayerPrefs.SetString("GameStatus", "GameOver");
                PlayerPrefs.SetInt("PlayerGameScore", score);
                PlayerPrefs.SetInt("LevelBonus", bonus);
                Object.FindObjectOfType<GamePlayController>().gameUp.SetActive(true);
                return null;
            // The fixed list limits reflection to the three button handlers of the results screen.
            case "click" when w.Length == 2 && new[] { "collectReward", "doublerewardBtn", "Continue" }.Contains(w[1]):
                var screen = Object.FindObjectOfType<GameUp>();
                if (!screen)
                {
                    return "no results screen open";
                }
                // GetMethod with only a name finds public methods, and each handler is called with
                // no arguments.
                typeof(GameUp).GetMethod(w[1]).Invoke(screen, null);
                return null;
            default:
                return "unknown command";
        }
    }

    /// <summary>
    /// Every active text, the player's position, the indicator targets, whether the collect button
    /// shows, and the saved totals.
    /// </summary>
    public static string State()
    {
        // Only texts on active objects appear, listed in the order their objects were created.
        var texts = Object.FindObjectsOfType(typeof(Text)).Cast<Text>().Select(t => t.name + "=" + t.text);
        var screen = Object.FindObjectOfType<GameUp>();
        // Reads FPSPlayer.Instance and the first active DemoScript, so Build must have run.
        // Collect shows only while the screen is open and its button is active in the hierarchy.
        // The player level reads 1 when none is saved, as in GameController.
        return string.Join(" ", texts) + " | player " + FPSPlayer.Instance.transform.position
            + " | targets " + Object.FindObjectOfType<DemoScript>().targets.Count
            + " | collect " + (screen && screen.CollectButtton.activeInHierarchy ? "shows" : "hidden")
            + " | cash " + PlayerPrefs.GetInt("Cash") + " gold " + PlayerPrefs.GetInt("Gold") + " score " + PlayerPrefs.GetInt("Score")
            + " xp " + PlayerPrefs.GetInt("XP") + " player level " + PlayerPrefs.GetInt("PlayerLevel", 1);
    }

    /// <summary>
    /// Builds the gameplay scene under an inactive root, wires it, activates it and plays its first frame.
    /// uh_LevelManager reads the level to play from the saved prefs.
    /// </summary>
    public static void Build()
    {
        // The root stays inactive while parts are added, so no Awake or OnEnable runs on a
        // half-wired object.
        var root = new GameObject(GamePlay);
        root.SetActive(false);
        // Parents each new object to the root unless another parent is given. Passing active false
        // keeps levels and screens hidden until the game shows them.
        GameObject Child(string name, GameObject parent = null, bool active = true)
        {
            var g = new GameObject(name);
            g.transform.SetParent((parent ?? root).transform);
            g.SetActive(active);
            return g;
        }
        T Add<T>(string name, GameObject parent = null) where T : Component, new() => Child(name, parent).AddComponent<T>();

        // There are ten levels, the range Main accepts.
        var levels = new uh_LevelManager.Levels[10];
        for (int i = 0; i < levels.Length; i++)
        {
            // Odd-numbered levels get two waves and even-numbered levels get three. For example,
            // level 1 (i = 0) has 2 waves and level 2 has 3.
            int waves = 2 + i % 2;
            var level = Child("Level" + (i + 1), null, false);
            var steps = new uh_LevelManager.LevelSteps
            {
                CurrentLevel = level,
                PlayerStartingPoint = Child("Start", level).transform,
                Enemies = new GameObject[waves],
                PlayerCanMove = new int[waves],
                PlayerPosition = new Transform[waves],
            };
            // Start points lie 20 units apart along x; level 3 starts at (40, 0, 0).
            steps.PlayerStartingPoint.position = new Vector3(20 * i, 0, 0);
            for (int w = 0; w < waves; w++)
            {
                steps.Enemies[w] = Child("Wave" + (w + 1), level);
                // Wave w holds w + 2 enemies, so a two-wave level has 2 + 3 = 5 enemies and a
                // three-wave level has 9.
                for (int e = 0; e < w + 2; e++)
                {
                    Add<TerroristController>("Enemy" + (w + 1) + "." + (e + 1), steps.Enemies[w]);
                }
                // The value alternates between 1 and 0 by level and wave: level 1 gives 1 then 0,
                // and level 2 gives 0, 1, 0.
                steps.PlayerCanMove[w] = (i + w + 1) % 2;
                steps.PlayerPosition[w] = Child("Point" + (w + 1), level).transform;
                // Wave points lie 5 units apart along z from the start: wave 1 is at +5 and wave 2
                // at +10.
                steps.PlayerPosition[w].position = steps.PlayerStartingPoint.position + new Vector3(0, 0, 5 * (w + 1));
            }
            levels[i] = new uh_LevelManager.Levels { LevelName = "Level " + (i + 1), Level = steps };
        }

        var player = Add<FPSPlayer>("Player").gameObject;
        // The agent is added disabled, so its Update, which moves the player, runs only after
        // something enables it.
        var agent = player.AddComponent<NavMeshAgent>();
        agent.enabled = false;
        var input = Add<InputControl>("InputControl");
        input.playerAgent = agent;

        var hud = Add<GamePlayController>("GamePlayController");
        hud.enemyLeftText = Add<Text>("enemyLeftText");
        // The results screen starts hidden; LevelCompleted or the lose command shows it.
        hud.gameUp = Child("GameUp", null, false);
        var up = hud.gameUp.AddComponent<GameUp>();
        // Each part of the results screen starts hidden under it.
        GameObject Part(string name) => Child(name, up.gameObject, false);
        up.Title = Part("Title");
        up.ScoreObject = Part("ScoreObject");
        up.BonusObject = Part("BonusObject");
        up.RewardPanel = Part("RewardPanel");
        up.ContinueBtn = Part("ContinueBtn");
        up.DoubleRewardBtn = Part("DoubleRewardBtn");
        up.CollectButtton = Part("CollectButtton");
        up.messageBox = Part("messageBox");
        // MessageBoxSady writes to the Text found on its own object, so both components sit on
        // messageBox.
        up.messageBox.AddComponent<Text>();
        up.messageBox.AddComponent<MessageBoxSady>();
        up.ScoreTxt = Add<Text>("ScoreTxt", up.ScoreObject);
        up.BonusRewardCash = Add<Text>("BonusRewardCash", up.BonusObject);
        up.LevelRewardCash = Add<Text>("LevelRewardCash", up.RewardPanel);
        up.LevelRewardGold = Add<Text>("LevelRewardGold", up.RewardPanel);
        up.XPReward = Add<Text>("XPReward", up.gameObject);
        up.XPNeededTxt = Add<Text>("XPNeededTxt", up.gameObject);
        up.xpBar = Add<Image>("xpBar", up.gameObject);
        up.LvLParticles = Add<ParticleSystem>("LvLParticles", up.gameObject);
        up.audioSource = up.gameObject.AddComponent<AudioSource>();
        up.audioSource2 = up.gameObject.AddComponent<AudioSource>();
        up.LevelTitle = new AudioClip();
        up.hitSound = new AudioClip();
        up.TypeWriteSound = new AudioClip();

        var game = Add<GameController>("GameController");
        game.popup = Child("popup", null, false);
        // This is an inactive template. The tests look for an active copy named popup(Clone), the
        // name Instantiate gives to copies.
        game.popup.AddComponent<Text>().text = "Enjoying the game? Rate us!";
        // The ad canvas stays hidden until AdsManager.SetCanvas shows it.
        Add<AdsManager>("AdsManager").adCanvas = Child("adCanvas", null, false);
        Add<ButtonClickActions>("ButtonClickActions");
        Add<DelegateHandler>("GunButton");
        Add<GunSelectionScript>("GunSelection");

        // When the root activates, objects wake in creation order. FPSPlayer, InputControl and
        // AdsManager therefore run Awake before the manager does, while the indicator and grenade
        // text created below wake after it.
        var manager = Add<uh_LevelManager>("LevelManager");
        manager.playerObject = manager.Player = player;
        manager.TotalLevel = levels;
        manager.ref_InputControl = input;
        manager.offScreenIndicatorDemo = Add<DemoScript>("OffScreenIndicator");
        manager.gernade_text = Add<Text>("gernade_text");

        // Activating the root wakes the whole tree, and the one frame that follows runs every
        // Start and then every Update.
        root.SetActive(true);
        Engine.Step(Frame);
    }
}
