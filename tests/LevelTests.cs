/*
 * Drives the level scene through the GameTest helpers. Each test seeds PlayerPrefs where it needs
 * to, calls StartLevel with a car tier, difficulty and level, then issues Run commands (waits,
 * hits, key presses, handler names) and checks scene objects, saved prefs, time scale, audio pause
 * and the ad calls logged to Output. Several expectations carry a 0.1 s offset because the
 * countdown and play time are already one 0.1 s step in once a level has started, as the 119.9 s
 * seen right after a restart shows.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The level scene, run by PlayModee with TimeScript, each test started from the menu.
/// </summary>
public class LevelTests : GameTest
{
    /// <summary>
    /// A property getter runs Get again on each access, so after a restart, next or home the tests
    /// read the freshly loaded objects rather than stale ones.
    /// </summary>
    static PlayModee Play { get { return Get<PlayModee>("PlayModee"); } }
    /// <summary>
    /// Looked up under the same name as Play, so the countdown is read from the same scene object
    /// as the level script.
    /// </summary>
    static TimeScript Countdown { get { return Get<TimeScript>("PlayModee"); } }

    [Fact]
    public void LevelIsSetUpForTheChosenCarLevelAndDifficulty()
    {
        // Saved play time, sound and music volumes are seeded before the level loads, so the
        // assertions below show the level reading them at start.
        PlayerPrefs.SetFloat("PlayerPlayTotalTime", 30);
        PlayerPrefs.SetFloat("Sound", 0.4f);
        PlayerPrefs.SetFloat("Music", 0.7f);
        StartLevel(car: 2, difficulty: 2, level: 2);

        // Selection is zero-based: level 2 enables entry 2 of the six levels, and car 2 enables
        // entry 1 of the police cars.
        Assert.Equal(new[] { false, false, true, false, false, false }, Play.AllLevels.Select(l => l.activeSelf));
        // The countdown plus the 0.1 s already consumed must equal 112.5 s (150 × 0.75) for level
        // 2 at difficulty 2. The difficulty theory expects 90 s for difficulty 2 on the default
        // level.
        Assert.Equal(150 * 0.75, Countdown.totalTime + 0.1, 3);
        Assert.Equal(new[] { false, true, false, false, false }, Play.PoliceCars.Select(c => c.activeSelf));
        Assert.Equal(new Vector3(200, 0, 50), Find("Police Car Moderen 2").transform.position);
        // One active road block agrees with difficulty 2 in the difficulty theory.
        Assert.Equal(1, Play.RoadBlocks.Count(b => b.activeSelf));
        Assert.Equal("19550", Text("CoinsText"));
        // 30 seeded seconds plus the 0.1 s step already run gives 30.1.
        Assert.Equal(30.1, Play.PlayerPlayTime, 3);
        // The sound value (0.4) lands on the COM source and the music value (0.7) on the Player
        // source.
        Assert.Equal(new[] { 0.4f, 0.7f }, new[] { Get<AudioSource>("COM").volume, Get<AudioSource>("Player").volume });
        Assert.Equal(new[] { 0.4f, 0.7f }, new[] { Value("SoundSlider"), Value("MusicSlider") });
        Assert.False(AudioListener.pause);
        // The log must end with a full ad shown and then the banner hidden, in that order.
        Assert.EndsWith("Advertisement.Show\nAdvertisement.Banner.Hide\n", Output.ToString());
    }

    /// <summary>
    /// Maximum speed, engine torque and mass rise with the tier, while the player's damage per hit
    /// falls from 0.4 to 0.2.
    /// </summary>
    [Theory]
    [InlineData(1, 220, 3000, 1100, 0.4f)]
    [InlineData(2, 250, 3500, 1150, 0.4f)]
    [InlineData(3, 280, 3900, 1200, 0.35f)]
    [InlineData(4, 320, 4500, 1350, 0.3f)]
    [InlineData(5, 400, 5000, 1400, 0.2f)]
    public void EachCarTierHasItsSpeedTorqueMassAndDamage(int car, float maxspeed, float torque, float mass, float damage)
    {
        StartLevel(car);
        GameObject chosen = Find("Police Car Moderen " + car);

        Assert.True(chosen.activeSelf);
        Assert.Equal(maxspeed, chosen.GetComponent<RCC_CarControllerV3>().maxspeed);
        Assert.Equal(torque, chosen.GetComponent<RCC_CarControllerV3>().engineTorque);
        Assert.Equal(mass, chosen.GetComponent<Rigidbody>().mass);
        Assert.Equal(damage, Play.PlayerCarDamage);
    }

    /// <summary>
    /// Road blocks (0, 1, 2) and traffic cars (1, 2, 3) rise with difficulty, as do opponent speed
    /// and the damage the opponent takes. The limit of 120 s on the default start drops to 90 and
    /// 65.45 s.
    /// </summary>
    [Theory]
    [InlineData(1, 0, 1, 150, 3.5f, 120)]
    [InlineData(2, 1, 2, 200, 3f, 90)]
    [InlineData(3, 2, 3, 300, 2f, 65.45)]
    public void EachDifficultySetsBlocksTrafficOpponentAndTime(int difficulty, int blocks, int traffic, float speed, float damage, double time)
    {
        StartLevel(difficulty: difficulty);

        Assert.Equal(blocks, Play.RoadBlocks.Count(b => b.activeSelf));
        Assert.Equal(traffic, Play.TrafficCars.Count(c => c.activeSelf));
        Assert.Equal(speed, Get<RCC_AICarController>("Opponent Car").maximumSpeed);
        Assert.Equal(damage, Play.OpponentCarDamage);
        // Compared to two decimals, with the 0.1 s first step added back as elsewhere.
        Assert.Equal(time, Countdown.totalTime + 0.1, 2);
    }

    [Fact]
    public void CountdownRunsInScaledTime()
    {
        StartLevel();
        Assert.Equal("2:00", Text("timer"));
        Run("wait 10");
        // The full 10 s wait comes off the 119.9 s left after the first step, giving 109.9, so the
        // countdown follows scaled game time.
        Assert.Equal(109.9, Countdown.totalTime, 3);
        Assert.Equal("1:50", Text("timer"));
    }

    [Theory]
    [InlineData(59.7f, "1:00")]
    [InlineData(59.4f, "0:59")]
    public void CountdownShowsMinutesAndRoundedSeconds(float seconds, string shown)
    {
        StartLevel();
        // The display is fed directly, with no waiting. 59.7 s rounds to 60 and reads as one full
        // minute, while 59.4 s rounds down to 59.
        Countdown.UpdateLevelTimer(seconds);
        Assert.Equal(shown, Text("timer"));
    }

    [Fact]
    public void PoliceLightsSwitchBetweenFullAndHalf()
    {
        StartLevel();
        string[] lights = { "RedLight", "WhiteLight", "BlueLight" };
        // Each light's distinct emission colours are gathered into a set over twenty 0.1 s samples
        // (2 s in total).
        var seen = lights.ToDictionary(l => l, l => new System.Collections.Generic.HashSet<Color>());
        for (int frame = 0; frame < 20; frame++)
        {
            Run("wait 0.1");
            foreach (string light in lights)
            {
                seen[light].Add(Get<MeshRenderer>(light).material.GetColor("_EmissionColor"));
            }
        }
        // Sets have no order, so each is sorted by its lit channel, brightest first, before
        // comparing. Exactly two colours per light (full and half) must appear.
        Assert.Equal(new[] { new Color(1, 0, 0), new Color(0.5f, 0, 0) }, seen["RedLight"].OrderByDescending(c => c.r));
        Assert.Equal(new[] { new Color(1, 1, 1), new Color(0.5f, 0.5f, 0.5f) }, seen["WhiteLight"].OrderByDescending(c => c.r));
        Assert.Equal(new[] { new Color(0, 0, 1), new Color(0, 0, 0.5f) }, seen["BlueLight"].OrderByDescending(c => c.b));
    }

    [Fact]
    public void HitsLowerHealthByTheCarsAndTheDifficultysDamage()
    {
        StartLevel();
        // The default start matches car tier 1 and difficulty 1 from the theories: an opponent hit
        // costs the player 0.4 of 5 and the opponent 3.5 of 10.
        Run("hit Opponent Car");
        Assert.Equal(5 - 0.4, Value("PlayerHealthSlider"), 4);
        Assert.Equal(10 - 3.5, Value("OpponentHealthSlider"), 4);

        // A traffic hit costs the player another 0.4 and leaves the opponent's health untouched.
        Run("hit Traffic Car");
        Assert.Equal(5 - 0.8, Value("PlayerHealthSlider"), 4);
        Assert.Equal(10 - 3.5, Value("OpponentHealthSlider"), 4);
    }

    [Theory]
    [InlineData("hit Traffic Car", 13, "0:01")]
    [InlineData("wait 1", 120, "2:00")]
    public void NoHealthOrNoTimeLosesTheLevel(string command, int times, string elapsed)
    {
        StartLevel();
        // Runs the command one time fewer than needed. At 0.4 per traffic hit, 12 hits leave 0.2
        // of 5 health and the 13th empties it. For time, 119 one-second waits leave 0.9 s and the
        // 120th runs out.
        Run(Enumerable.Repeat(command, times - 1).ToArray());
        Assert.False(On("MissionFailedPanel"));
        Run(command);

        Assert.True(On("MissionFailedPanel"));
        Assert.Equal(elapsed, Text("TimeText"));
        // Losing keeps the starting 50 coins and stops the countdown with the game frozen.
        Assert.Equal("50", Text("CoinsText"));
        Assert.False(Countdown.enabled);
        Assert.Equal(0, Time.timeScale);
        // After a loss the banner is shown and then a full ad.
        Assert.EndsWith("Advertisement.Banner.Show\nAdvertisement.Show\n", Output.ToString());
    }

    [Fact]
    public void EmptyingTheOpponentsHealthWinsOneSecondLater()
    {
        StartLevel();
        // Three hits of 3.5 take the opponent from 10 to −0.5. At 0.9 s after that the win panel
        // is still hidden.
        Run("hit Opponent Car", "hit Opponent Car", "hit Opponent Car", "wait 0.9");
        Assert.False(On("MissionCompletePanel"));
        Run("wait 0.1");

        Assert.True(On("MissionCompletePanel"));
        Assert.Equal("0:01", Text("TimeText"));
        // Winning pays 2000 on top of the starting 50, and the new total is saved along with one
        // take-down and one completed mission.
        Assert.Equal("2050", Text("CoinsText"));
        Assert.Equal(2050, PlayerPrefs.GetInt("PlayerCoins"));
        Assert.Equal(1, PlayerPrefs.GetInt("TakeDownsCounter"));
        Assert.Equal(1, PlayerPrefs.GetInt("CompleteMissionsCounter"));
        Assert.Equal(0, Time.timeScale);
        Assert.EndsWith("Advertisement.Banner.Show\nAdvertisement.Show\n", Output.ToString());

        // Opening and accepting settings and waiting again after the win must not pay or count a
        // second time.
        Run("SettingFunc", "AcceptFunc", "wait 1");
        Assert.Equal(2050, PlayerPrefs.GetInt("PlayerCoins"));
        Assert.Equal(1, PlayerPrefs.GetInt("TakeDownsCounter"));
    }

    [Theory]
    [InlineData(null, 1, 2)]
    [InlineData(3, 3, 4)]
    [InlineData(3, 1, 3)]
    public void ProgressAdvancesOnlyWhenTheHighestUnlockedLevelIsCleared(int? counter, int level, int after)
    {
        // A null counter leaves the key unset, which is the fresh state where only level 1 is
        // unlocked.
        if (counter != null)
        {
            PlayerPrefs.SetInt("CompleteMissionsCounter", counter.Value);
        }
        StartLevel(level: level);
        Run("hit Opponent Car", "hit Opponent Car", "hit Opponent Car", "wait 1");
        // Clearing level 1 from fresh gives 2, and clearing level 3 with counter 3 gives 4.
        // Replaying level 1 with counter 3 leaves it at 3.
        Assert.Equal(after, PlayerPrefs.GetInt("CompleteMissionsCounter"));
    }

    [Fact]
    public void PauseFreezesTheLevelAndResumeUndoesIt()
    {
        StartLevel();
        Run("wait 1", "key Escape");
        Assert.True(On("PausePanel"));
        Assert.Equal("0:01", Text("TimeText"));
        Assert.Equal("50", Text("CoinsText"));
        Assert.Equal(0, Time.timeScale);
        Assert.True(AudioListener.pause);
        // Countdown, saved play time, blinking light and red emission are captured while paused,
        // so the 2 s wait below can show that none of them moves.
        float left = Countdown.totalTime, played = PlayerPrefs.GetFloat("PlayerPlayTotalTime");
        bool blinking = Get<Light>("BlinkingLight").enabled;
        Color red = Get<MeshRenderer>("RedLight").material.GetColor("_EmissionColor");

        Run("wait 2");
        Assert.Equal(left, Countdown.totalTime);
        Assert.Equal(played, PlayerPrefs.GetFloat("PlayerPlayTotalTime"));
        Assert.Equal(blinking, Get<Light>("BlinkingLight").enabled);
        Assert.Equal(red, Get<MeshRenderer>("RedLight").material.GetColor("_EmissionColor"));

        Run("ResumeFunc");
        Assert.False(On("PausePanel"));
        Assert.Equal(1, Time.timeScale);
        Assert.False(AudioListener.pause);
        // Escape while the pause panel is open resumes, and the countdown then runs below the
        // captured value again.
        Run("PauseFunc", "key Escape");
        Assert.False(On("PausePanel"));
        Assert.True(Countdown.totalTime < left);
    }

    [Fact]
    public void RestartHomeAndNextLoadTheirScenes()
    {
        StartLevel(level: 1);
        // A restart reloads the same level with a fresh countdown, back to 119.9 after its first
        // step.
        Run("wait 1", "RestartFunc");
        Assert.True(Play.AllLevels[1].activeSelf);
        Assert.Equal(119.9, Countdown.totalTime, 3);

        // Next moves the menu's static level number on to 2 and loads that level.
        Run("NextFunc");
        Assert.Equal(2, MainMenuee.LevelNo);
        Assert.True(Play.AllLevels[2].activeSelf);

        // Going home from pause loads the menu, removes the level object and restores time scale
        // 1.
        Run("PauseFunc", "HomeFunc");
        Assert.NotNull(Get<MainMenuee>("MainMenuee"));
        Assert.False(Engine.Objects.Any(o => o.name == "PlayModee"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void SettingsInTheLevelFreezeAndApplyLive()
    {
        StartLevel();
        // Unset sound and music preferences start at full volume.
        Assert.Equal(new[] { 1f, 1f }, new[] { Value("SoundSlider"), Get<AudioSource>("Player").volume });
        Run("SettingFunc");
        Assert.True(On("SettingPanel"));
        Assert.Equal(0, Time.timeScale);
        Assert.EndsWith("Advertisement.Banner.Show\n", Output.ToString());
        // A slider change is written to prefs and to the COM source only after a frame has run.
        Get<Slider>("SoundSlider").value = 0.2f;
        Run("wait 0.1");
        Assert.Equal(0.2f, PlayerPrefs.GetFloat("Sound"));
        Assert.Equal(0.2f, Get<AudioSource>("COM").volume);

        // Choosing control scheme 3 sets the mobile buttons' controller, and the game is expected
        // to run at scale 1 afterwards.
        Run("ChangeControls 3");
        Assert.Equal(3, Get<RCC_MobileButtons>("RCCCanvas").controller);
        Assert.Equal(1, Time.timeScale);
        // Reset puts the Player volume back to 1 and the controller back to scheme 1.
        Run("ResetSetting");
        Assert.Equal(1f, Get<AudioSource>("Player").volume);
        Assert.Equal(1, Get<RCC_MobileButtons>("RCCCanvas").controller);
        Run("AcceptFunc");
        Assert.False(On("SettingPanel"));
        Assert.Equal(1, Time.timeScale);

        // Escape with settings open closes them without opening the pause panel and leaves the
        // game running.
        Run("SettingFunc", "key Escape");
        Assert.False(On("SettingPanel"));
        Assert.False(On("PausePanel"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void PlayTimeIsSavedAsMinutesAndShownOnTheMenu()
    {
        // 754.2 s plus the 0.1 s first step is saved as 754.3. That is 12 minutes 34.3 seconds,
        // stored as text in whole minutes and seconds.
        PlayerPrefs.SetFloat("PlayerPlayTotalTime", 754.2f);
        StartLevel();
        Assert.Equal(754.3, PlayerPrefs.GetFloat("PlayerPlayTotalTime"), 3);
        Assert.Equal("12:34 min", PlayerPrefs.GetString("playtimestr"));

        // The menu shows the saved text as it is.
        Run("HomeFunc");
        Assert.Equal("12:34 min", Text("TimePlayedText"));
    }

    [Fact]
    public void FreeCoinsInTheLevelPayOnlyWhenAnAdIsReady()
    {
        StartLevel();
        // Free coins add 50 to the starting 50 and show an ad when one is ready.
        Run("FreeCoinsFunc");
        Assert.Equal("100", Text("CoinsText"));
        Assert.Equal(100, PlayerPrefs.GetInt("PlayerCoins"));
        Assert.False(On("NetworkErrorPanel"));
        Assert.EndsWith("Advertisement.Show\n", Output.ToString());

        // With the ads library reported as not initialised, the same handler opens the
        // network-error panel and pays nothing.
        Advertisement.isInitialized = false;
        Run("FreeCoinsFunc");
        Assert.True(On("NetworkErrorPanel"));
        Assert.Equal(100, PlayerPrefs.GetInt("PlayerCoins"));
        Run("OkNetworkError");
        Assert.False(On("NetworkErrorPanel"));
    }

    [Fact]
    public void BlinkingLightTogglesEveryThreeTenths()
    {
        StartLevel();
        // Off at start and still off at 0.2 s, on at 0.3 s, and off again at 0.6 s, so the light
        // flips every 0.3 s.
        Assert.False(Get<Light>("BlinkingLight").enabled);
        Run("wait 0.2");
        Assert.False(Get<Light>("BlinkingLight").enabled);
        Run("wait 0.1");
        Assert.True(Get<Light>("BlinkingLight").enabled);
        Run("wait 0.3");
        Assert.False(Get<Light>("BlinkingLight").enabled);
    }

    [Fact]
    public void DecalIsDestroyedAfterItsLifeTime()
    {
        StartLevel();
        // The decal still exists at 4.9 s and is gone at 5.0 s.
        Run("wait 4.9");
        Assert.Contains(Engine.Objects, o => o.name == "Decal");
        Run("wait 0.1");
        Assert.DoesNotContain(Engine.Objects, o => o.name == "Decal");
    }

    [Fact]
    public void OneAdsManagerLastsAcrossBothScenes()
    {
        // The instance taken before the level loads must be the same one after returning home.
        // Exactly one object may carry the component, and initialisation may be logged only once.
        AdsManager first = AdsManager.Instance;
        StartLevel();
        Run("HomeFunc", "wait 0.1");

        Assert.Same(first, AdsManager.Instance);
        Assert.Single(Engine.Objects, o => o.GetComponent<AdsManager>() != null);
        Assert.Single(Output.ToString().Split('\n'), l => l.StartsWith("Advertisement.Initialize"));
    }
}
