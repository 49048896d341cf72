using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The scripts keep static state (PlayerPrefs, Time, AudioListener, MainMenuee's statics, AdsManager.Instance).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a fresh install does: nothing saved, the menu scene loaded as the example loads it,
/// and what the game prints caught in Output.
/// </summary>
public abstract class GameTest
{
    protected readonly StringWriter Output = new StringWriter();

    protected GameTest()
    {
        Engine.Reset();
        MainMenuee.LevelNo = 1;
        MainMenuee.EasyMode = MainMenuee.MediumMode = MainMenuee.HardMode = true;
        AdsManager.Instance = null;
        System.Console.SetOut(Output);
        Scenes.Start();
    }

    protected static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Commands.Run(line);
        }
    }

    /// <summary>
    /// From the menu, as a player starts a level: owns and selects the car, chooses the difficulty and
    /// the level, then StartLevel, whose frame is the level's first.
    /// </summary>
    protected static void StartLevel(int car = 1, int difficulty = 1, int level = 0)
    {
        Run("PlayFunc 1");
        for (int i = 1; i < car; i++)
        {
            Run("CarSelectionFunc 2");
        }
        if (car > 1)
        {
            Run("InAppBuyingFunc give20000coinson2.99doller", "CarSelectionFunc 3");
        }
        Run("SelectCarFunc", "LevelDifficultyFunc 0", "LevelDifficultyFunc " + difficulty, "LevelDifficultyFunc 5",
            "PlayFunc 2", "PlayLevelFunc " + level, "StartLevel");
    }

    /// <summary>
    /// Loads the scene again, as HomeFunc or RestartFunc do, and runs its first frame.
    /// </summary>
    protected static void Reload(int scene)
    {
        SceneManager.LoadScene(scene);
        Run("wait 0.1");
    }

    protected static GameObject Find(string name) { return Engine.Objects.First(o => o.name == name); }
    protected static bool On(string name) { return Find(name).activeSelf; }
    protected static T Get<T>(string name) { return Find(name).GetComponent<T>(); }
    protected static string Text(string name) { return Get<Text>(name).text; }
    protected static float Value(string name) { return Get<Slider>(name).value; }
}
