// Plays Unity's part for the game's two scenes: builds in code the objects that the scripts' fields and
// tags need, wired as the scenes would wire them, each named after the field that holds it.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Seconds of one frame.
    /// </summary>
    public const float Step = 0.1f;

    /// <summary>
    /// Levels 0 to 5, every level number that the menu can select.
    /// </summary>
    const int Levels = 6;

    /// <summary>
    /// Registers the menu as build index 0 and the level as 1, loads the menu and runs its first frame.
    /// </summary>
    public static void Start()
    {
        Engine.RegisterScene(0, Menu);
        Engine.RegisterScene(1, Level);
        SceneManager.LoadScene(0);
        Engine.Frame(Step);
    }

    public static void Menu()
    {
        // Off while its fields are set, so that Awake sees them, as when a scene loads.
        GameObject ads = Make("AdsManager", false);
        ads.AddComponent<AdsManager>().GameId = "police-chase";
        ads.SetActive(true);
        Tagged("RCCCanvas").AddComponent<RCC_MobileButtons>();
        new GameObject("GamePromtionScript").AddComponent<GamePromtionScript>();

        MainMenuee menu = new GameObject("MainMenuee").AddComponent<MainMenuee>();
        Fill(menu, "MainPanel", "BuyButton", "DiffcultyButton", "RedSiren");
        menu.PoliceCar = PoliceCars();
        menu.CarLocks = Many("CarLocks", 5, true);
        menu.CarPrices = new[] { 0, 500, 1000, 2000, 4000 };
        menu.TopSpeedSliderValues = new[] { 0.5f, 0.6f, 0.7f, 0.8f, 1f };
        menu.AccelerationSiderValues = new[] { 0.4f, 0.5f, 0.6f, 0.8f, 1f };
        menu.StrengthSliderValues = new[] { 0.5f, 0.55f, 0.6f, 0.7f, 0.8f };
        menu.DurabilitySliderValues = new[] { 0.3f, 0.4f, 0.5f, 0.7f, 0.9f };
        menu.HandlingSliderValues = new[] { 0.6f, 0.65f, 0.7f, 0.8f, 0.9f };
        menu.LevelsLock = Many("LevelsLock", Levels, true);
        // The first level is always open: progress opens the locks from 1 on.
        menu.LevelsLock[0].SetActive(false);
        menu.LevelsInfoText = Many("LevelsInfoText", Levels, false);
        menu.Sound = new AudioClip();
        menu.SoundMusicAudioSours = new[] { new GameObject("Sound").AddComponent<AudioSource>(), new GameObject("Music").AddComponent<AudioSource>() };
    }

    public static void Level()
    {
        GameObject playMode = new GameObject("PlayModee");
        playMode.AddComponent<TimeScript>().timer = new GameObject("timer").AddComponent<Text>();
        PlayModee play = playMode.AddComponent<PlayModee>();
        Fill(play);
        // A few hits on the opponent win with any car on any difficulty; many hits lose.
        play.PlayerHealthSlider.value = 5;
        play.OpponentHealthSlider.value = 10;
        play.PoliceCars = PoliceCars();
        foreach (GameObject car in play.PoliceCars)
        {
            car.AddComponent<RCC_CarControllerV3>();
            car.AddComponent<Rigidbody>();
            car.AddComponent<PoliceCarHits>().PlayMode = play;
        }
        play.RoadBlocks = Many("RoadBlocks", 2, false, "Road Block");
        play.TrafficCars = Many("TrafficCars", 3, false, "Traffic Car");
        play.PlayerCarPositions = Many("PlayerCarPositions", Levels, true);
        for (int i = 0; i < Levels; i++)
        {
            play.PlayerCarPositions[i].transform.position = new Vector3(100 * i, 0, 50);
        }
        play.AllLevels = Many("AllLevels", Levels, false);
        play.TimePerLevel = new[] { 120f, 120f, 150f, 150f, 180f, 180f };
        play.Sound = new AudioClip();
        play.SoundMusicAudioSours = new AudioSource[2];

        Tagged("RedLight").AddComponent<MeshRenderer>();
        Tagged("WhiteLight").AddComponent<MeshRenderer>();
        Tagged("BlueLight").AddComponent<MeshRenderer>();
        Tagged("Opponent Car").AddComponent<RCC_AICarController>().maximumSpeed = 150;
        Tagged("COM").AddComponent<AudioSource>();
        Tagged("Player").AddComponent<AudioSource>();
        Tagged("RCCCanvas").AddComponent<RCC_MobileButtons>();
        GameObject blinkingLight = new GameObject("BlinkingLight");
        blinkingLight.AddComponent<Light>();
        blinkingLight.AddComponent<BlinkingLight>();
        new GameObject("Decal").AddComponent<DecalDestroyer>();
    }

    /// <summary>
    /// Gives each GameObject, Slider and Text[] field of the script an object named after the field;
    /// the GameObjects named in on are on, the others off.
    /// </summary>
    static void Fill(MonoBehaviour script, params string[] on)
    {
        foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            if (field.FieldType == typeof(GameObject))
            {
                field.SetValue(script, Make(field.Name, on.Contains(field.Name)));
            }
            else if (field.FieldType == typeof(Slider))
            {
                field.SetValue(script, new GameObject(field.Name).AddComponent<Slider>());
            }
            else if (field.FieldType == typeof(Text[]))
            {
                field.SetValue(script, new[] { new GameObject(field.Name).AddComponent<Text>() });
            }
        }
    }

    /// <summary>
    /// The same five cars in both scenes, off: the scripts turn on the one in use.
    /// </summary>
    static GameObject[] PoliceCars()
    {
        return Enumerable.Range(1, 5).Select(i => Make("Police Car Moderen " + i, false)).ToArray();
    }

    static GameObject[] Many(string name, int count, bool active, string tag = "Untagged")
    {
        return Enumerable.Range(0, count).Select(i => Make(name + "[" + i + "]", active, tag)).ToArray();
    }

    static GameObject Tagged(string tag)
    {
        return Make(tag, true, tag);
    }

    static GameObject Make(string name, bool active, string tag = "Untagged")
    {
        GameObject made = new GameObject(name) { tag = tag };
        made.SetActive(active);
        return made;
    }
}
